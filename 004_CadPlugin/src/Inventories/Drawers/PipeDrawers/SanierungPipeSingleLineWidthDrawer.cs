using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.DataDrawers.Drawers;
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
    /// Zeichnet die Haltungen, die Schäden aber nur in einer linie
    /// </summary>
    class SanierungPipeSingleLineWidthDrawer : PipeSingleLineWidthDrawer, ISanierungDataSource
    {
        /// <summary>
        /// Only when true is the existing pipe state drawn by DrawPipe; when false the pipe is
        /// skipped there, though DrawDamages can still draw its completion line.
        /// </summary>
        bool drawConcept;
        /// <summary>
        /// Only when true are the rehabilitation procedures and the completion line drawn by
        /// DrawDamages.
        /// </summary>
        bool drawProcedures;
        /// <summary>
        /// Pipe labels are always suppressed in the rehabilitation view.
        /// </summary>
        public override bool DrawPipeLabel
        {
            get
            {
                return false;
            }
        }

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
        public SanierungPipeSingleLineWidthDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d, bool drawConcept, bool drawProcedures) : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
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
            // Only pipes are kept as keys; other sewage objects are dropped. ToDictionary throws
            // if the same pipe appears twice, and the previous map is replaced, not merged.
            objectMassnahmesCollection = objs.Where(x => x.Item1 is Inventories.Pipes.Pipe).ToDictionary(x => x.Item1 as Pipe, x => x.Item2);
        }

        /// <summary>
        /// Zeichnet die Sanierungs-Maßnahmen der Haltung
        /// </summary>
        /// <param name="pipe">Haltung, welche gezeichnet werden soll</param>
        public override void DrawDamages(Pipe pipe)
        {
            // Without procedures nothing is drawn here, not even the completion line below.
            if (!drawProcedures)
                return;

            // Nicht zuordbare Sanierungs-Maßnahmen 
            if (this.objectMassnahmesCollection == null || !this.objectMassnahmesCollection.ContainsKey(pipe))
                return;

            // Safe lookup because ContainsKey was checked just above; pipes without measures never
            // reach this line.
            var obs = this.objectMassnahmesCollection[pipe];

            // Maßnahmen des Bauwerks
            foreach (var m in obs.Massnahmes)
            {
                // Each measure is drawn against the owning object of the entry together with the
                // pipe itself.
                var col = ProcedureDrawer.DrawPipeSingleProcedure(this.Tr, obs.Object, pipe, m, false);

                // Layer setzen
                foreach (var c in col)
                {
                    // The procedure geometry goes to the procedure edge layer so it can be
                    // switched apart from the pipe layers.
                    c.Layer = "123_sanierung_verfahren_kante";
                    // Procedure entities are registered with false, unlike the completion line
                    // below, which is registered with true.
                    this.CreatedEntities.AddPipeEntity(c, false);
                }
            }

            // Zeichnen Fertigfarbe für Haltung
            string linetype = this.PipeLinetypeManager.GetLinetype();
            // The completion line shares the procedure layer, so both show or hide together.
            var layer = "123_sanierung_verfahren_kante";
            // The colour comes from the object colour strategy; with the concept colours this is
            // the colour of the planned measure.
            var objColor = this.ColorManager.ObjectColor.GetObjectColor();

            // The completion line is drawn only for pipes that have measures, because the early
            // returns above skip every other pipe.
            var completed = CreatePipeLineWithSettings(pipe, linetype, objColor, layer);

            foreach (var c in completed)
                this.CreatedEntities.AddPipeEntity(c, true);
        }

        /// <summary>
        /// Zeichnet die Haltung, falls der bestehende Zustand gezeichnet werden soll
        /// </summary>
        /// <param name="pipe"></param>
        public override void DrawPipe(Pipe pipe)
        {
            // bestehenden Zustand nicht zeichnen
            if (!this.drawConcept)
                return;

            // Bestehenden Zustand zeichnen
            base.DrawPipe(pipe);
        }
    }
}
