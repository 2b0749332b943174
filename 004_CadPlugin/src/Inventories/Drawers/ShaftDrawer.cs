/*
 * Abstract base for drawing manholes. It keeps the transaction, colour, damage-text, filter,
 * text-size and created-entity collaborators given to its constructor. Derived drawers implement
 * DrawShaft and DrawDamages, which take an optional shape that defaults to a circle. The static
 * CreateShaftBase builds the plan outline for either shape, and StationTextData pairs a damage
 * station with the position for its text.
 */
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Shafts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.ReferenceTables.G;
using MyUtilities.Geometry;
using static CadPlugin.Inventories.InventoryManager;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace CadPlugin.Inventories.Drawers
{
    abstract class ShaftDrawer
    {
        public enum ShaftType
        {
            Circle,
            Rectangle
        }
        public TransactionData Tr { get; private set; }
        public SewageObjectColorManager ColorManager { get; private set; }
        public DamageTextDrawer DamageTextManager { get; private set; }
        public bool DrawDamageShaft { get; set; } = true;
        public DamageDrawerFilter DamageFilter { get; private set; }
        public TextSizeDefinitions TextSize { get; private set; }
        public CreatedCADEntities CreatedEntities { get; private set; }
        public bool IsDrawn3d { get; private set; }


        /// <summary>
        /// Static, so it is shared by all derived drawers and changing it affects every instance.
        /// </summary>
        protected static double percentageOfDamageRing = 1.05;
        public ShaftDrawer(TransactionData data,
                           SewageObjectColorManager colorManager,
                           DamageTextDrawer damageTxt,
                           TextSizeDefinitions textDef,
                           DamageDrawerFilter damageFilter,
                           CreatedCADEntities createdEntities,
                           bool drawIn3d)
        {
            Tr = data;
            ColorManager = colorManager;
            DamageTextManager = damageTxt;
            DamageFilter = damageFilter;
            TextSize = textDef;
            CreatedEntities = createdEntities;
            IsDrawn3d = drawIn3d;
        }



        //--------Drawing main object,base geometry-----------//
        public static Entity CreateShaftBase(TransactionData data, ShaftType t, Point3d position, double lengthX, double lengthY = 0)
        {
            // The outline is built around the origin because dx, dy and dz stay zero. Rectangle
            // corners lie at plus and minus half of each length; for example, lengthX 1.2 and
            // lengthY 0.8 give corners at (±0.6, ±0.4).
            double dx = 0;
            double dy = 0;
            double dz = 0;

            double halfX = lengthX / 2;
            double halfY = lengthY / 2;

            Entity ent = null; //Entity basis
            switch (t)
            {
                case ShaftType.Rectangle:
                    var rect = data.CreateEntity<Polyline>();
                    rect.Closed = true;
                    // Corners run top-left, top-right, bottom-right, bottom-left, and Closed joins
                    // the last back to the first. With the default lengthY of 0, all four corners
                    // lie on the x axis.
                    Point3d[] basePolyPts = new Point3d[]
                    {
                        new Point3d(dx - halfX, dy + halfY, 0),
                        new Point3d(dx + halfX, dy + halfY, 0),
                        new Point3d(dx + halfX, dy - halfY, 0),
                        new Point3d(dx - halfX, dy - halfY, 0),
                    };
                    rect.AddPoints(basePolyPts.Select(x => x.GetAs2d()).ToArray());

                    ent = rect;
                    break;
                case ShaftType.Circle:
                    //2d circle.
                    var circ = data.Tr.CreateEntity<Circle>(data.Btr);
                    double diameter = lengthX;
                    // Diameters below 0.05 are raised to 0.05, so a zero or tiny size still gives
                    // a visible circle; for example, 0.02 becomes 0.05.
                    if (diameter < 0.05) diameter = 0.05;
                    circ.Diameter = diameter;

                    ent = circ;
                    break;
            }


            return ent;
        }

        public abstract void DrawDamages(Shaft shaft, ShaftType shaftType = ShaftType.Circle);
        public abstract void DrawShaft(Shaft shaft, ShaftType shaftType = ShaftType.Circle);


    }

    /// <summary>
    /// Pairs a damage station with the position for its label; both values are set only by the
    /// constructor.
    /// </summary>
    class StationTextData
    {
        public DamageStation Station { get; private set; }
        public PositionVector Position { get; private set; }

        public StationTextData(DamageStation st, PositionVector pos)
        {
            Station = st;
            Position = pos;
        }
    }
}
