/*
 * Keeps the text and arrow labels for a pipe between two shafts, with one label set per segment,
 * and reuses the stored object ids on each update. CreateOrUpdate builds a PipeData for every
 * segment with its lengths and a line or arc text position. It then lets PipeLabelDrawer create or
 * refresh the objects, moves them to the layer, and finally erases label sets for segments the
 * pipe no longer has.
 */
using CadPlugin.Common;
using Isybau2015;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using MyLog;
using MyUtilities.Extensions;
using MyUtilities.Geometry;
using BrameFen.Extensions;
using CadPlugin.RenlaTro.Isybau;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using SewageUtilities.PipeLabels;
using SewageUtilities.PipeLabels.LabelPositions;
using System;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;

namespace BrameFen.CADModels.Labels
{
    public class PipeLabel
    {
        public int Id { get; }
        public IEnumerable<PipeLabelDrawer.LabelObjects> SegmentLabels => segmentObjects;

        /// <summary>
        /// Index-aligned with pipe.Segments after each CreateOrUpdate.
        /// </summary>
        private List<PipeLabelDrawer.LabelObjects> segmentObjects { get; } = new List<PipeLabelDrawer.LabelObjects>();


        public PipeLabel(int pipeId)
        {
            Id = pipeId;
        }

        /// <summary>
        /// segmentLabels must not be null, because List.AddRange throws on null.
        /// </summary>
        public PipeLabel(int pipeId, IEnumerable<PipeLabelDrawer.LabelObjects> segmentLabels)
        {
            Id = pipeId;
            segmentObjects.AddRange(segmentLabels);
        }


        public void CreateOrUpdate(TransactionWrapper tw, string layerName, Pipe pipe, Shaft previous, Shaft next, bool drawIn2d, LabelTextScale scale)
        {
            int count = pipe.Segments.Count();
            for (int i = 0; i < count; i++)
            {
                // Adds empty label sets until index i exists, so new segments get objects created
                // by UpdateLabels.
                while (i >= segmentObjects.Count)
                    segmentObjects.Add(new PipeLabelDrawer.LabelObjects());

                PipeSegment current = pipe.Segments.ElementAt(i);
                PipeData data = new PipeData().SetFrom(pipe, current);
                data.Length2d = current.Length2d;
                data.Length3d = current.Length3d;
                //First shaft label
                if (i == 0)
                {
                    // Half of each end shaft's diameter is added to the outer segments, and a
                    // single-segment pipe gets both: a 10.0 m segment between shafts of 1.0 m and
                    // 0.8 m is labelled 10.9 m.
                    data.Length2d += previous.Diameter / 2.0;
                    data.Length3d += previous.Diameter / 2.0;
                }
                //Last shaft label
                if (i + 1 == count)
                {
                    data.Length2d += next.Diameter / 2.0;
                    data.Length3d += next.Diameter / 2.0;
                }

                //Position for texts
                ILabelPosition lPos;
                //Arc position
                if (current.IsArc)
                    lPos = new PipeLabelArc(current.Start.ToCADPoint(), current.End.ToCADPoint(),
                    current.GetMiddlePoint().ToCADPoint(), drawIn2d);
                //Line position
                else
                    lPos = new PipeLabelLine(current.Start.ToCADPoint(), current.End.ToCADPoint(), drawIn2d);
                data.LabelPosition = lPos;
                data.Scale = scale;
                PipeLabelDrawer.LabelObjects ids = segmentObjects[i];
                {
                    PipeLabelDrawer.UpdateLabels(tw, data, ids);
                    foreach (ObjectId id in ids.Texts)
                    {
                        Entity entity = tw.GetObjectWrite<Entity>(id);
                        entity.Layer = layerName;
                    }
                }
                if (!ids.Arrow.IsNull)
                {
                    Entity entity = tw.GetObjectWrite<Entity>(ids.Arrow);
                    entity.Layer = layerName;
                }
            }
            // Trimming runs after the loop and always at index count, so leftover label sets from
            // a pipe that lost segments are erased from the drawing one by one.
            while (segmentObjects.Count > count)
            {
                segmentObjects[count].DeleteAll(tw);
                segmentObjects.RemoveAt(count);
            }
        }


        /// <summary>
        /// For each segment in order, yields the arrow first when it is set, then the texts.
        /// </summary>
        public IEnumerable<ObjectId> GetAllIds()
        {
            foreach (PipeLabelDrawer.LabelObjects obj in segmentObjects)
            {
                if (!obj.Arrow.IsNull)
                    yield return obj.Arrow;
                foreach (ObjectId id in obj.Texts)
                    yield return id;
            }
        }

        /// <summary>
        /// Afterwards the label owns no objects, and a later CreateOrUpdate starts with empty sets.
        /// </summary>
        public void Delete(TransactionWrapper tw)
        {
            foreach (PipeLabelDrawer.LabelObjects obj in segmentObjects)
            {
                obj.DeleteAll(tw);
            }
            segmentObjects.Clear();
        }
    }
}
