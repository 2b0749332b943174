using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.Inventories.DataDrawers.Drawers;
using CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using CadPlugin.Inventories.DataDrawers.Drawers.Linetypes;
using CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers;
using CadPlugin.Inventories.Drawers.Colors;
using CadPlugin.Inventories.Pipes;
using static CadPlugin.Inventories.InventoryManager;

namespace CadPlugin.Inventories.Drawers.PipeDrawers
{
    /// <summary>
    /// Draws a pipe as its centre line (a Line, or a Polyline3d through all its points) in the
    /// object colour and linetype, with its label and flow arrow; damages along the line.
    /// The drawers with more lines (width, double) draw their own lines and the centre line of
    /// their single-line drawer.
    /// </summary>
    class PipeSingleLineDrawer : PipeDrawerNonVisual
    {
        public PipeSingleLineDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
        }

        /// <summary> Incomplete pipes get no line, no label and no arrow. </summary>
        public override void DrawPipe(Pipe pipe)
        {
            if (!pipe.IsPipeComplete)
                return;

            DrawCentreLine(pipe);
            singleLineDrawer?.DrawCentreLine(pipe);

            string layerName = LayerManager.Instance.GetMainDataLayer(pipe.Abwasser, false);
            if (DrawPipeLabel)
            {
                foreach (var e in PipeLabelDrawer.DrawLabels(Tr, pipe, TextSize.PipeTextSize, true, pipe.Diameter))
                {
                    e.Layer = layerName;
                    CreatedEntities.AddPipeEntity(e);
                }
            }

            if (IsArrowDrawn)
                DrawArrow(pipe);
        }

        /// <summary> This drawer's own lines of the pipe, in the object colour and linetype. </summary>
        public virtual void DrawCentreLine(Pipe pipe)
        {
            string layerName = LayerManager.Instance.GetMainDataLayer(pipe.Abwasser, false);
            foreach (var e in CreatePipeLineWithSettings(pipe, PipeLinetypeManager.GetLinetype(), ColorManager.ObjectColor.GetObjectColor(), layerName))
                CreatedEntities.AddPipeEntity(e, true);
        }

        public override void DrawDamages(Pipe pipe)
        {
            // The filter is shared between pipes, so the previous pipe's damages are cleared.
            DamageFilter.Clear();
            foreach (var s in pipe.GetDamagesCollection())
                DamageFilter.AddDamages(s, s);
            DrawPipeDamages(pipe, DamageFilter.GetFilteredData());
        }

        protected override IEnumerable<Entity> CreatePipeLineWithSettings(Pipe pipe, string linetype, Color c, string layerName = null)
        {
            var curve = CreateFromPoints(pipe.GetAllPoints());
            if (curve == null)
                return new Entity[0];
            Style(curve, linetype, c, layerName);
            return new Entity[] { curve };
        }

        protected static void Style(Entity e, string linetype, Color c, string layerName)
        {
            if (linetype != null) e.Linetype = linetype;
            e.Color = c;
            if (layerName != null) e.Layer = layerName;
        }

        /// <summary> A 2D polyline through the pipe's points, at the height of its start. </summary>
        protected Polyline CreatePolyline(Pipe pipe)
        {
            var points = pipe.GetAllPoints().ToList();
            var pl = Tr.CreateEntity<Polyline>();
            for (int i = 0; i < points.Count; i++)
                pl.AddVertexAt(i, new Autodesk.AutoCAD.Geometry.Point2d(points[i].X, points[i].Y), 0, 0, 0);
            pl.Elevation = points[0].Z;
            return pl;
        }
    }

    /// <summary> Takes the place of the centre line when it is not drawn. </summary>
    class PipeSingleLineDrawerNull : PipeSingleLineDrawer
    {
        public PipeSingleLineDrawerNull(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, false)
        {
        }

        public override void DrawCentreLine(Pipe pipe)
        {
        }
    }

    /// <summary> The pipe as a polyline as wide as the pipe's diameter. </summary>
    class PipeSingleLineWidthDrawer : PipeSingleLineDrawer
    {
        public PipeSingleLineWidthDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
        }

        protected override IEnumerable<Entity> CreatePipeLineWithSettings(Pipe pipe, string linetype, Color c, string layerName = null)
        {
            var pl = CreatePolyline(pipe);
            pl.ConstantWidth = pipe.Diameter;
            Style(pl, linetype, c, layerName);
            return new Entity[] { pl };
        }
    }

    /// <summary> The pipe's two walls: the centre polyline offset by half the diameter to each side. </summary>
    class PipeDoubleLineDrawer : PipeSingleLineDrawer
    {
        public PipeDoubleLineDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
        }

        /// <summary> Width of the filled band between the walls, as a part of the diameter (0: none). </summary>
        protected virtual double FilledPart => 0;

        protected override IEnumerable<Entity> CreatePipeLineWithSettings(Pipe pipe, string linetype, Color c, string layerName = null)
        {
            var entities = new List<Entity>();
            using (var centre = CreatePolylineOutside(pipe))
            {
                foreach (var side in new[] { pipe.Diameter / 2, -pipe.Diameter / 2 })
                    foreach (Entity wall in centre.GetOffsetCurves(side))
                    {
                        Tr.Btr.AppendEntity(wall);
                        Tr.Tr.AddNewlyCreatedDBObject(wall, true);
                        entities.Add(wall);
                    }
            }
            if (FilledPart > 0)
            {
                var fill = CreatePolyline(pipe);
                fill.ConstantWidth = pipe.Diameter * FilledPart;
                entities.Add(fill);
            }
            foreach (var e in entities)
                Style(e, linetype, c, layerName);
            return entities;
        }

        private Polyline CreatePolylineOutside(Pipe pipe)
        {
            var points = pipe.GetAllPoints().ToList();
            var pl = new Polyline();
            for (int i = 0; i < points.Count; i++)
                pl.AddVertexAt(i, new Autodesk.AutoCAD.Geometry.Point2d(points[i].X, points[i].Y), 0, 0, 0);
            pl.Elevation = points[0].Z;
            return pl;
        }
    }

    /// <summary> The two walls with the middle half of the pipe filled. </summary>
    class PipeDoubleLineFillDrawer : PipeDoubleLineDrawer
    {
        public PipeDoubleLineFillDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
        }

        protected override double FilledPart => 0.5;
    }

    /// <summary> The two walls with the whole pipe filled. </summary>
    class PipeDoubleLineAllDrawer : PipeDoubleLineDrawer
    {
        public PipeDoubleLineAllDrawer(TransactionData data, SewageObjectColorManager pipeColor, PipeLinetype pipeLinetype, DamageTextDrawer dmgText, TextSizeDefinitions textDef, DamageDrawerFilter damageFilter, CreatedCADEntities createdEntities, bool drawIn3d)
            : base(data, pipeColor, pipeLinetype, dmgText, textDef, damageFilter, createdEntities, drawIn3d)
        {
        }

        protected override double FilledPart => 1;
    }
}
