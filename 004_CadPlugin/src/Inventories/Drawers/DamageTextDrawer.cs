/*
 * Abstract base for drawers that turn one station's filtered damages into text entities. The
 * constructor stores the transaction data and a shared station damage drawer for subclasses, and
 * starts an empty station list. Each subclass produces its entities in DrawText.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Linetypes;
using Format066Holder;
using MyLog;
using System.Collections.Generic;
using g = MyUtilities.Geometry;

namespace CadPlugin.Inventories.Drawers
{
    abstract class DamageTextDrawer
    {
        /// <summary>
        /// Static, so one value is shared by every drawer subclass.
        /// </summary>
        public static double DefaultTextHeight { get; set; } = 0.5;

        protected TransactionData Tr { get; set; }
        public abstract IEnumerable<Entity> DrawText(DamageColor colorMgr, double textSize, bool draw3d, DamageStation st, IEnumerable<SingleDamage> filteredStationDamages, PositionVector position);
        protected List<StationTextData> Stations { get; private set; }
        protected DamageDescriptionAlignments.StationDamagesDrawer damagesDescriptiondrawer { get; private set; }
        public DamageTextDrawer(TransactionData tr, DamageDescriptionAlignments.StationDamagesDrawer damageDrawer)
        {
            this.Tr = tr;
            this.Stations = new List<StationTextData>();
            this.damagesDescriptiondrawer = damageDrawer;
        }

    }
}
