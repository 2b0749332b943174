/*
 * Draws the short marking lines from each source point to its intersection on the other section,
 * and a small circle at source points where no intersection was found. The constructor ensures the
 * short-line and debug layers exist and registers them in sectionEntities. Ids of drawn lines go
 * to Entities and ids of circles go to DebugEntities, so callers can find or remove them later.
 */
using CadPlugin.Common;
using SlopeMarker.Marking.Models;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.Services
{
    internal class LineDrawerService
    {
        const string DebugLayer = "123_debug_line_draw";
        TransactionWrapper _tw;
        SectionEntities sectionEntities;
        MarkConfiguration config;
        public LineDrawerService(TransactionWrapper tw, MarkConfiguration config, SectionEntities sectionEntities)
        {
            this._tw = tw;
            this.config = config;
            CADLayerHelper.AddLayerIfDoesntExist(_tw.Db, config.LayerShortLine);
            CADLayerHelper.AddLayerIfDoesntExist(_tw.Db, DebugLayer);
            sectionEntities.Layers.Add(config.LayerShortLine);
            sectionEntities.Layers.Add(DebugLayer);
            this.sectionEntities = sectionEntities;
        }

        public void DrawShortLines(List<Result> results, bool sourceIsHigher)
        {
            // The flag flips only after a line is drawn, because not-found results continue before
            // the flip. Alternation therefore follows the drawn lines, not positions in the
            // results list.
            bool altColor = false;
            foreach (var res in results)
            {
                if (!res.IsPointFound)
                {
                    var c = _tw.CreateEntity<Circle>();
                    c.Center = res.SourcePoint.Point;
                    c.Diameter = 0.5;
                    sectionEntities.DebugEntities.Add(c.Id);
                    continue;
                }
                var l = _tw.CreateEntity<Line>(config.LayerShortLine);
                l.Color = (Color.FromColor(config.ShortLineColor));
                l.StartPoint = (res.SourcePoint.Point);
                l.EndPoint = (res.IntersectionPoint.Point);
                // Every second drawn line is cut to ShortLineWidthScale of its length. When the
                // source is higher, the source end is kept; otherwise the intersection end is
                // kept. For example, length 4 with scale 0.5 leaves a 2-unit line.
                if (altColor)
                {
                    var direction = l.StartPoint.GetVectorTo(l.EndPoint).GetNormal();
                    var lenght = l.Length;
                    lenght *= config.ShortLineWidthScale;
                    if (sourceIsHigher)
                        l.EndPoint = (l.StartPoint.Add(direction * lenght));
                    else
                        l.StartPoint = (l.EndPoint.Add(-direction * lenght));
                }
                altColor = !altColor;
                sectionEntities.Entities.Add(l.Id);
            }
        }
    }
}
