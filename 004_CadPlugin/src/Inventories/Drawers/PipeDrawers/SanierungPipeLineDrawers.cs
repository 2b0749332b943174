using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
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
    /// The renovation (Sanierung) part the Sanierung pipe drawers share, as
    /// SanierungPipeSingleLineWidthDrawer does it: the measures of each pipe, drawn as procedures,
    /// and the pipe's completion line in the colour of its concept.
    /// </summary>
    class SanierungPipeProcedures
    {
        public bool DrawConcept { get; }
        public bool DrawProcedures { get; }

        /// <summary>
        /// Looked up with the same Pipe objects that were passed to SetObjectMassnahmes.
        /// </summary>
        Dictionary<Pipe, ObjectMassnahmes> objectMassnahmesCollection = new Dictionary<Pipe, ObjectMassnahmes>();

        public SanierungPipeProcedures(bool drawConcept, bool drawProcedures)
        {
            DrawConcept = drawConcept;
            DrawProcedures = drawProcedures;
        }

        public void SetObjectMassnahmes(IEnumerable<Tuple<SewageObject, ObjectMassnahmes>> objs)
        {
            // Replaces the earlier collection; non-pipe objects are dropped, and a pipe listed
            // twice makes ToDictionary throw.
            objectMassnahmesCollection = objs.Where(x => x.Item1 is Pipe).ToDictionary(x => x.Item1 as Pipe, x => x.Item2);
        }

        /// <summary> createLine draws the pipe's lines in the given linetype, colour and layer. </summary>
        public void DrawDamages(PipeDrawer drawer, Pipe pipe, Func<Pipe, string, Color, string, IEnumerable<Entity>> createLine)
        {
            // With procedures off, neither the procedures nor the completion line are drawn.
            if (!DrawProcedures)
                return;
            // Pipes without measures get nothing from this method.
            if (!objectMassnahmesCollection.ContainsKey(pipe))
                return;

            var obs = objectMassnahmesCollection[pipe];
            // Procedures and the completion line all end up on this one layer.
            var layer = "123_sanierung_verfahren_kante";
            foreach (var m in obs.Massnahmes)
                foreach (var c in ProcedureDrawer.DrawPipeSingleProcedure(drawer.Tr, obs.Object, pipe, m, false))
                {
                    // Overrides whatever layer the procedure drawer set.
                    c.Layer = layer;
                    drawer.CreatedEntities.AddPipeEntity(c, false);
                }

            // The completion line is drawn after all procedures of the pipe.
            foreach (var c in createLine(pipe, drawer.PipeLinetypeManager.GetLinetype(), drawer.ColorManager.ObjectColor.GetObjectColor(), layer))
                drawer.CreatedEntities.AddPipeEntity(c, true);
        }
    }

    class SanierungPipeSingleLineDrawer : PipeSingleLineDrawer, ISanierungDataSource
    {
        readonly SanierungPipeProcedures sanierung;
        /// <summary>
        /// No pipe labels in any of the renovation drawers.
        /// </summary>
        public override bool DrawPipeLabel => false;

        public SanierungPipeSingleLineDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d, bool drawConcept, bool drawProcedures)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
            sanierung = new SanierungPipeProcedures(drawConcept, drawProcedures);
        }

        public void SetObjectMassnahmes(IEnumerable<Tuple<SewageObject, ObjectMassnahmes>> objs) => sanierung.SetObjectMassnahmes(objs);
        /// <summary>
        /// The measures and the completion line depend only on DrawProcedures, not on DrawConcept.
        /// </summary>
        public override void DrawDamages(Pipe pipe) => sanierung.DrawDamages(this, pipe, (p, l, c, n) => CreatePipeLineWithSettings(p, l, c, n));
        public override void DrawPipe(Pipe pipe)
        {
            // The pipe itself is drawn only when the concept is switched on.
            if (sanierung.DrawConcept)
                base.DrawPipe(pipe);
        }
    }

    class SanierungPipeSingleLineDrawerNull : PipeSingleLineDrawerNull, ISanierungDataSource
    {
        /// <summary>
        /// Both flags are off and DrawDamages is empty, so stored measures are never drawn here.
        /// </summary>
        readonly SanierungPipeProcedures sanierung = new SanierungPipeProcedures(false, false);
        public override bool DrawPipeLabel => false;

        public SanierungPipeSingleLineDrawerNull(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities)
        {
        }

        public void SetObjectMassnahmes(IEnumerable<Tuple<SewageObject, ObjectMassnahmes>> objs) => sanierung.SetObjectMassnahmes(objs);
        public override void DrawDamages(Pipe pipe)
        {
        }
    }

    class SanierungPipeDoubleLineDrawer : PipeDoubleLineDrawer, ISanierungDataSource
    {
        readonly SanierungPipeProcedures sanierung;
        public override bool DrawPipeLabel => false;

        public SanierungPipeDoubleLineDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d, bool drawConcept, bool drawProcedures)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
            sanierung = new SanierungPipeProcedures(drawConcept, drawProcedures);
        }

        public void SetObjectMassnahmes(IEnumerable<Tuple<SewageObject, ObjectMassnahmes>> objs) => sanierung.SetObjectMassnahmes(objs);
        public override void DrawDamages(Pipe pipe) => sanierung.DrawDamages(this, pipe, (p, l, c, n) => CreatePipeLineWithSettings(p, l, c, n));
        public override void DrawPipe(Pipe pipe)
        {
            if (sanierung.DrawConcept)
                base.DrawPipe(pipe);
        }
    }

    class SanierungPipeDoubleLineFillDrawer : PipeDoubleLineFillDrawer, ISanierungDataSource
    {
        readonly SanierungPipeProcedures sanierung;
        public override bool DrawPipeLabel => false;

        public SanierungPipeDoubleLineFillDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d, bool drawConcept, bool drawProcedures)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
            sanierung = new SanierungPipeProcedures(drawConcept, drawProcedures);
        }

        public void SetObjectMassnahmes(IEnumerable<Tuple<SewageObject, ObjectMassnahmes>> objs) => sanierung.SetObjectMassnahmes(objs);
        public override void DrawDamages(Pipe pipe) => sanierung.DrawDamages(this, pipe, (p, l, c, n) => CreatePipeLineWithSettings(p, l, c, n));
        public override void DrawPipe(Pipe pipe)
        {
            if (sanierung.DrawConcept)
                base.DrawPipe(pipe);
        }
    }

    class SanierungPipeDoubleLineAllDrawer : PipeDoubleLineAllDrawer, ISanierungDataSource
    {
        readonly SanierungPipeProcedures sanierung;
        public override bool DrawPipeLabel => false;

        public SanierungPipeDoubleLineAllDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d, bool drawConcept, bool drawProcedures)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
            sanierung = new SanierungPipeProcedures(drawConcept, drawProcedures);
        }

        public void SetObjectMassnahmes(IEnumerable<Tuple<SewageObject, ObjectMassnahmes>> objs) => sanierung.SetObjectMassnahmes(objs);
        public override void DrawDamages(Pipe pipe) => sanierung.DrawDamages(this, pipe, (p, l, c, n) => CreatePipeLineWithSettings(p, l, c, n));
        public override void DrawPipe(Pipe pipe)
        {
            if (sanierung.DrawConcept)
                base.DrawPipe(pipe);
        }
    }
}
