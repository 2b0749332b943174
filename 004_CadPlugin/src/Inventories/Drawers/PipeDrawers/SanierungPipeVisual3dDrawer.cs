using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.DataDrawers.Drawers.Linetypes;
using CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.Sanierung;
using CadPlugin.Inventories.DataDrawers.Drawers.Sanierungs;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Pipes;
using static CadPlugin.Inventories.InventoryManager;
using Inventory.CAD;

namespace CadPlugin.Inventories.Drawers.PipeDrawers
{
    /// <summary>
    /// 3d Zeichnung der Haltung mit einem Sanierungskonzept
    /// </summary>
    class SanierungPipeVisual3dDrawer : PipeVisual3dDrawer, ISanierungDataSource
    {
        /// <summary>
        /// When false, DrawPipe draws neither the existing state nor the concept symbol.
        /// </summary>
        bool drawConcept;
        /// <summary>
        /// When false, DrawDamages draws no procedures; unlike the single line drawer this 3D
        /// drawer adds no completion line in any case.
        /// </summary>
        bool drawProcedures;

        /// <summary>
        /// Obersten Bauwerke und ihre Maßnahmen
        /// </summary>
        Dictionary<Pipe, ObjectMassnahmes> objectMassnahmesCollection = new Dictionary<Pipe, ObjectMassnahmes>();

        /// <summary>
        /// Zeichnet die Haltung und die Schäden
        /// </summary>
        /// <param name="data">Transaktions-Daten</param>
        /// <param name="pipeColor">Farbe der Haltung</param>
        /// <param name="pipeLinetype">Typ der Linetype der Haltung</param>
        /// <param name="dmgText">Klasse zum beschreiben der Schäden</param>
        /// <param name="textDef">Definition, welche Schriftgröße für was verwendet werden soll</param>
        /// <param name="damageFilter">Filter, welche Schäden gezeichnet werden sollen</param>
        /// <param name="createdEntities">Entitäten, welche verwaltet werden müssen</param>
        public SanierungPipeVisual3dDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, DataDrawers.Drawers.TextSizeDefinitions textDef, DataDrawers.Drawers.DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawConcept, bool drawProcedures) : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities)
        {
            this.drawConcept = drawConcept;
            this.drawProcedures = drawProcedures;
        }


        /// <summary>
        /// Bauwerke mit ihren Maßnahmen
        /// </summary>
        /// <param name="objs">Collection an Bauwerke und ihren Maßnahmen</param>
        public void SetObjectMassnahmes(IEnumerable<System.Tuple<SewageObject, ObjectMassnahmes>> objs)
        {
            // Only pipes are kept as keys; a duplicate pipe makes ToDictionary throw, and each
            // call replaces the whole map.
            objectMassnahmesCollection = objs.Where(x => x.Item1 is Inventories.Pipes.Pipe).ToDictionary(x => x.Item1 as Pipe, x => x.Item2);
        }

        /// <summary>
        /// Zeichnet die Sanierungs-Maßnahmen der Haltung
        /// </summary>
        /// <param name="pipe">Haltung, welche gezeichnet werden soll</param>
        public override void DrawDamages(Pipe pipe)
        {
            // Returning here leaves the pipe without any procedure geometry.
            if (!drawProcedures)
                return;
            // Nicht zuordbare Sanierungs-Maßnahmen 
            if (this.objectMassnahmesCollection == null || !this.objectMassnahmesCollection.ContainsKey(pipe))
                return;

            // This lookup cannot fail, because ContainsKey was checked above.
            ObjectMassnahmes obs = this.objectMassnahmesCollection[pipe];
            foreach (var m in obs.Massnahmes)
            {
                // Each measure of the object is drawn as its own set of entities along the pipe.
                var col = ProcedureDrawer.DrawPipeSingleProcedure(this.Tr, obs.Object, pipe, m, false);

                // Layer setzen
                foreach (var c in col)
                {
                    // Same layer as the single line drawer, so 2D and 3D procedures share one
                    // layer name.
                    c.Layer = "123_sanierung_verfahren_kante";
                    this.CreatedEntities.AddPipeEntity(c, false);
                }
            }

        }

        /// <summary>
        /// When drawConcept is set, the existing state is drawn first and the concept symbol is
        /// added on top of it.
        /// </summary>
        public override void DrawPipe(Pipe pipe)
        {
            // bestehenden Zustand nicht zeichnen
            if (!drawConcept)
                return;

            // Bestehenden Zustand zeichnen
            base.DrawPipe(pipe);

            // Konzept-Symbol
            var col = DataDrawers.Drawers.Sanierungs.DrawSymbol.DrawPipeSymbol(Tr, pipe, useRadiusOffset: true, is3d: true);

            // The symbol sits off the pipe's middle by its radius, at the pipe's height; its
            // entities go to the concept edge layer, apart from the procedure layer.
            foreach (var c in col)
            {
                // The concept layer is kept apart from the procedure edge layer so each can be
                // toggled on its own.
                c.Layer = "123_sanierung_konzept_kante";
                // Entities are registered with false, the same as the procedure entities in this
                // drawer.
                this.CreatedEntities.AddPipeEntity(c, false);
            }
        }
    }
}
