/*
 * Draws damage description texts for a pipe or shaft station, depending on which drawer class is
 * used. Each drawer sets the text height and aligns the filtered damages around the object's
 * profile. It then colours each text by its damage class and hands the result to the shared
 * description drawer to create entities.
 */
using CadPlugin.Common;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Drawers.DamageDescriptionAlignments;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using MyLog;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DataDrawers.Drawers.DamageTextDrawers {
    class PipeTextDrawer : DamageTextDrawer {
        public PipeTextDrawer(TransactionData tr, StationDamagesDrawer damageDrawer) : base(tr, damageDrawer) { }

        public override IEnumerable<Entity> DrawText(DamageColor colorMgr, double textSize, bool draw3d, DamageStation st, IEnumerable<SingleDamage> filteredStationDamages, PositionVector position) {
            List<Entity> entities = new List<Entity>();

            StationDamagesDrawer.TextHeight = textSize;

            // The profile height is half the pipe diameter, so a diameter of 0.3 gives 0.15 as the
            // offset for aligning texts.
            double profileHeight = ((Pipes.Pipe)st.ParentObject).Diameter / 2;
            StationDamageDescriptionAligned desc = damagesDescriptiondrawer.AlignStationTexts(st.Distance, profileHeight, position, filteredStationDamages);
            // With no aligned texts, an empty list is returned and nothing is drawn.
            if (desc.Texts.Count == 0)
                return entities;

            foreach (var t in desc.Texts) {
                // Colours are assigned on the aligned texts before DrawText, which draws from this
                // same description.
                t.TextColor = colorMgr.GetDamageColor(t.DamageClass);
            }

            var drawnEntities = damagesDescriptiondrawer.DrawText(Tr, desc, draw3d);
            foreach (var de in drawnEntities)
                entities.Add(de);

            return entities;
        }
    }

    class ShaftTextDrawer : DamageTextDrawer {
        public ShaftTextDrawer(TransactionData tr, StationDamagesDrawer damageDrawer) : base(tr, damageDrawer) { }

        /// <summary>
        /// This is an iterator method, so nothing runs, not even the TextHeight assignment, until
        /// the caller enumerates the result.
        /// </summary>
        public override IEnumerable<Entity> DrawText(DamageColor colorMgr, double textSize, bool draw3d, DamageStation st, IEnumerable<SingleDamage> filteredStationDamages, PositionVector position) {
            StationDamagesDrawer.TextHeight = textSize;

            // Shafts use their radius directly as the alignment offset.
            double shaftRadius = ((Shafts.Shaft)st.ParentObject).Radius;
            StationDamageDescriptionAligned desc = damagesDescriptiondrawer.AlignStationTexts(st.Distance, shaftRadius, position, filteredStationDamages);
            foreach (var t in desc.Texts) {
                t.TextColor = colorMgr.GetDamageColor(t.DamageClass);
            }

            var drawnEntities = damagesDescriptiondrawer.DrawText(Tr, desc, draw3d);
            foreach (var de in drawnEntities)
                yield return de;
        }
    }
}
