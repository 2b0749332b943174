/*
 * Renovation variant of the visual 3D shaft drawer, switched by two constructor flags.
 * SetObjectMassnahmes must run before DrawDamages. It keeps only the tuples whose object is a
 * Shaft, keyed by that shaft. DrawDamages draws procedure entities only for shafts found in that
 * dictionary. DrawShaft draws the normal 3D shaft body and then concept symbols, but only when
 * drawConcept is set. Procedure and concept entities go onto their own fixed layer names.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.Sanierung;
using CadPlugin.Inventories.DataDrawers.Drawers.Sanierungs;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Shafts;
using Inventory.CAD;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Inventories.Drawers.ShaftDrawers
{
    internal class SanierungShaftVisual3dDrawer : ShaftVisual3dDrawer, ISanierungDataSource
    {
        private bool drawConcept;
        private bool drawProcedures;
        /// <summary>
        /// Filled by SetObjectMassnahmes; until then it is empty, so DrawDamages draws nothing.
        /// </summary>
        private Dictionary<Shaft, ObjectMassnahmes> objectMassnahmesCollection = new Dictionary<Shaft, ObjectMassnahmes>();

        public SanierungShaftVisual3dDrawer(TransactionData data, SewageObjectColorManager colorManager, DamageTextDrawer damageTxt, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, InventoryManager.CreatedCADEntities createdEntities, bool drawConcept, bool drawProcedures)
            : base(data, colorManager, damageTxt, textDef, damageFilter, createdEntities)
        {
            this.drawConcept = drawConcept;
            this.drawProcedures = drawProcedures;
        }

        public void SetObjectMassnahmes(IEnumerable<Tuple<SewageObject, ObjectMassnahmes>> objs)
        {
            // The whole collection is replaced on each call, and ToDictionary throws if the same
            // shaft appears in two tuples.
            objectMassnahmesCollection = objs.Where(x => x.Item1 is Shaft).ToDictionary(x => x.Item1 as Shaft, x => x.Item2);
        }

        public override void DrawDamages(Shaft shaft, ShaftType shaftType)
        {
            // With procedures off, no damage drawing happens for shafts, since the inherited
            // damage drawing is not called here.
            if (!drawProcedures) return;
            if (objectMassnahmesCollection == null || !objectMassnahmesCollection.ContainsKey(shaft)) return;
            var massnahmes = objectMassnahmesCollection[shaft];

            var entities = ProcedureDrawer.DrawShaftSingleProcedure(Tr, massnahmes.Object, shaft, massnahmes.Massnahmes);
            foreach (var e in entities)
            {
                e.Layer = "123_sanierung_verfahren_knoten";
                CreatedEntities.AddShaftEntity(e);
            }
        }

        public override void DrawShaft(Shaft shaft, ShaftType shaftType)
        {
            // With concept off, even the inherited shaft body is skipped, not only the concept
            // symbols.
            if (!drawConcept)
                return;

            base.DrawShaft(shaft, shaftType);

            //draw concept
            var concepts = DrawSymbol.DrawShaftSymbol(Tr, shaft, IsDrawn3d);

            foreach (var e in concepts)
            {
                e.Layer = "123_sanierung_konzept_knoten";
                CreatedEntities.AddShaftEntity(e);
            }
        }
    }
}
