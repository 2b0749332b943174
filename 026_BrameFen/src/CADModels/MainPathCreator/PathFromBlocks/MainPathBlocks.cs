/*
 * Builds a main sewer path from block references picked one by one in the drawing. The user first
 * picks a template block whose attribute names are mapped to shaft properties in a dialog, and
 * that block also becomes the first path point. Each further pick extends a temporary 3D polyline
 * preview, which is erased when picking ends. Unless picking is cancelled, every block becomes a
 * shaft, consecutive shafts are joined by pipes, and the results are stored in MainElements,
 * MainElementNames and the block positions.
 */
using CadPlugin.Common;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace BrameFen.CADModels.MainPathCreator.PathFromBlocks
{
    class MainPathBlocks : ICreateMainPath
	{
		private Document doc;
		private AttributesAssignModel attributesAssign;

        public IEnumerable<CadPlugin.RenlaTro.SewageElements.SewageElement> MainElements { get; private set; }
        public IEnumerable<string> MainElementNames { get; private set; }

        /// <summary>
        /// Positions of the picked blocks in pick order, refilled by each completed
        /// LoadMainPathElements.
        /// </summary>
        private List<Point3d> mainPoints { get; } = new List<Point3d>();

        public MainPathBlocks(Document doc)
        {
            this.doc = doc;
        }

        public IEnumerable<ConnectionPipeData> GetConnectionPipes()
        {
            // Paths built from blocks carry no connection pipes, so this is always an empty list.
            return new List<ConnectionPipeData>();
        }

        public static ObjectId? SelectTemplateBlock(Document doc)
        {
            var peo = new PromptEntityOptions("Select Block: ");
            peo.SetRejectMessage("Not a Block!");
            peo.AddAllowedClass(typeof(BlockReference), true);
            var per = doc.Editor.GetEntity(peo);

            // Any status other than OK or None, such as Esc, yields null.
            if (per.Status != PromptStatus.OK && per.Status != PromptStatus.None) return null;

            return per.ObjectId;
        }

        public static AttributesAssignModel AssignAttributeDefinitions(Document doc, ObjectId blockId)
        {
            var model = new AttributesAssignModel();

			using (var tw = doc.StartTransaction())
			{
				var blockReference = tw.GetObjectRead<BlockReference>(blockId);
                if (blockReference == null) return null;

                var attributes = CadPlugin.Common.CADBlockHelper.ReadAllBlockAttributes(blockReference, tw).ToDictionary(x => x.Key, x => x.Value);
                // Only the attribute names reach the model; their values are read later for each
                // block.
                model.SetAttributes(attributes.Keys);
                tw.Commit();

			}

            var view = new AttributesAssign();
            view.DataContext = model;
            // The mapping is returned only when the dialog closes with true; otherwise null stops
            // the path creation.
            return view.ShowDialog() != true ? null : model;
		}

        public void LoadMainPathElements()
        {
            var selectedBlockId = SelectTemplateBlock(this.doc);
            if (selectedBlockId == null) return;

			var assign = AssignAttributeDefinitions(this.doc, selectedBlockId.Value);
            if (assign == null) return;
            this.attributesAssign = assign;

            var pathPolyline = ObjectId.Null;
			var blocksCollection = new List<LoadedBlock>();
            
            var peo = new PromptEntityOptions("Select Block (Esc to cancel, Enter for OK):");
            // AllowNone lets Enter return PromptStatus.None, which ends picking normally; any
            // other non-OK status counts as a cancel.
            peo.AllowNone = true;
            peo.SetRejectMessage("Not a Block!");
            peo.AddAllowedClass(typeof(BlockReference), true);
            bool cancelled = false;
            var bid = selectedBlockId.Value;
            while (true)
			{
                // The first pass loads the template block itself, so it is always the first path
                // point.
                var loadedBlock = new LoadedBlock(bid);
                blocksCollection.Add(loadedBlock);

                using (var tw = doc.StartTransaction())
                {
                    loadedBlock.Initialize(tw);

					// The preview appears from the second block on: it is created through the
					// first two positions, then extended by each new block's position.
					if (blocksCollection.Count > 1)
					{
						Polyline3d pathPolylineToEdit;
						if (pathPolyline.IsNull)
						{
							pathPolylineToEdit = tw.CreateEntity<Polyline3d>();
							pathPolylineToEdit.AddPoints(new Point3d[] {blocksCollection[0].Position});
							pathPolyline = pathPolylineToEdit.Id;
						}
						else
						{
							pathPolylineToEdit = tw.GetObjectWrite<Polyline3d>(pathPolyline);
						}
                        pathPolylineToEdit.AddPoints(new Point3d[] { blocksCollection.Last().Position});
					}
                    tw.Commit();
				}
                
                var rv = doc.Editor.GetEntity(peo);
                if (rv.Status == PromptStatus.OK) bid = rv.ObjectId;
                else
                {
                    if (rv.Status != PromptStatus.None)
                    {
                        cancelled = true;
					}
                    break;
                }
			}
            // The preview is erased both after Enter and after a cancel.
            if (!pathPolyline.IsNull)
            {
				using (var tw = doc.StartTransaction())
				{
					var pathPolylineToEdit = tw.GetObjectWrite<Entity>(pathPolyline);
					pathPolylineToEdit.Erase();
					tw.Commit();
				}
			}

            if (cancelled) return;


            SewageElementPropertiesAssigner assigner = new SewageElementPropertiesAssigner(attributesAssign);

            var sewageElementsCollection = new List<CadPlugin.RenlaTro.SewageElements.SewageElement>();

            // Elements are ordered shaft, pipe, shaft and so on, e.g. three blocks give S0, P1,
            // S1, P2, S2.
            for (int i = 0; i < blocksCollection.Count; i++)
            {
                var block = blocksCollection[i];
                var shaft = new CadPlugin.RenlaTro.SewageElements.Shaft();

                assigner.AssignShaft(block, shaft);

                if (i > 0)
				{
					var pipe = new CadPlugin.RenlaTro.SewageElements.Pipe();
					// Last() is the previous shaft because each pipe is added before its end
					// shaft, so the cast holds.
					assigner.AssignPipe((CadPlugin.RenlaTro.SewageElements.Shaft)sewageElementsCollection.Last(), shaft, pipe);
					sewageElementsCollection.Add(pipe);
				}

                sewageElementsCollection.Add(shaft);
                

            }

            mainPoints.Clear();
            mainPoints.AddRange(blocksCollection.Select(x => x.Position));
            this.MainElements = sewageElementsCollection;
            // Names are exposed only when a name attribute was mapped and exists in the template's
            // list; otherwise MainElementNames keeps its earlier value.
            if (!string.IsNullOrEmpty(attributesAssign.Name) && attributesAssign.Attributes.Contains(attributesAssign.Name))
                this.MainElementNames = sewageElementsCollection.Select(x => x.Name).ToArray();
        }
	}
}
