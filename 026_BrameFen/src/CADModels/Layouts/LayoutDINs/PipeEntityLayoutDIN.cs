/*
 * Draws a pipe in a DIN layout by handing its geometry and properties to KDraw and keeping the ids
 * of the objects it creates. Every Refresh erases the previous objects and draws new ones, so the
 * stored list is replaced on each draw. Colours are not updated separately.
 */
namespace BrameFen.CADModels.Layouts.LayoutDINs
{
    using CadPlugin.Common;
    using CadPlugin.RenlaTro.SewageElements;
    using MyUtilities.Geometry;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using SewageUtilities.Pipes.PipeCreate;
    using SewageUtilities.Pipes.PipeCreaters;
    using SewageUtilities.Pipes;
    using SewageUtilities;
    using BrameFen.CADModels.Layouts.Entities;

    internal class PipeEntityLayoutDIN : PipeEntity
    {
        public IEnumerable<ObjectId> Objects { get; private set; }
        /// <summary>
        /// Drawn means a non-null, non-empty id list.
        /// </summary>
        public bool IsDrawn => Objects?.Any() ?? false;
        public PipeEntityLayoutDIN(int pipeId, LayoutHelper helper) : base(pipeId, helper)
        {
        }

        /// <summary>
        /// Copies the given ids into a list of its own.
        /// </summary>
        public void SetExisting(IEnumerable<ObjectId> objects) => Objects = objects.ToList();

        public override void DeleteFromDrawing()
        {
            if (!IsDrawn) return;
            // Erases all stored ids in one call, then clears the list so IsDrawn turns false.
            if (Objects != null) Helper.Doc.Erase(Objects.ToArray());
            Objects = null;
        }

        public override void Refresh(Pipe pipe)
        {
            // Geometry is not updated in place: the old objects are erased and KDraw draws new
            // ones.
            if (IsDrawn) DeleteFromDrawing();
            using (TransactionWrapper tr = Helper.Doc.StartTransaction(true))
            {
                var creater = new KDraw();
                // Fixed options are pressure 0, the Freispiegelleitung system and no labels;
                // diameter, material and Entwaesserungsart come from the pipe.
                var options = new KDrawOptions()
                {
                    PipeDiameter = pipe.Diameter,
                    PipeMaterial = pipe.Material,
                    PipePressure = 0,
                    PipeSystem = PipePressureSystem.Freispiegelleitung,
                    DrawLabels = false,
                    DrawPipe = true,
                    PipeType = pipe.Entwaesserungsart,
                };
                var args = new KDrawDataSinglePipe();
                args.StartPipe = CADGraphicsConverter.ToCADPoint(pipe.Start);
                args.EndPipe = CADGraphicsConverter.ToCADPoint(pipe.End);
                // LHPPoints come from the pipe's GetLHPPoints, converted to CAD points.
                args.LHPPoints = pipe.GetLHPPoints().Select(x => CADGraphicsConverter.ToCADPoint(x)).ToList();
                var result = creater.DrawPipe(tr, options, args);
                // The created ids become the new Objects list.
                Objects = result.CreatedObjects.ToList();
            }
        }

        /// <summary>
        /// This layout has no separate colour handling.
        /// </summary>
        public override void RefreshColors(Pipe pipe)
        {
        }

        public override void UpdatePipeDrawMode(PipeDrawMode newMode, Pipe p)
        {
	        Refresh(p);
        }

        /// <summary>
        /// id is not read; returns every stored id when drawn, otherwise an empty set.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            ElementEntities entities = new ElementEntities();
            if (IsDrawn)
            {
                foreach (var entity in Objects)
                    entities.Entities.Add(entity);
            }
            return entities;
        }
    }
}
