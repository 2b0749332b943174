using CadPlugin.Common;
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Services
{
    /// <summary>
    /// This Services draws the lines inside the section. Since the adjustment process is equalising the lines,
    /// we should have a constant distance between points.     
    /// 
    /// This happens in a separate class; It can also be used to draw the seperated table
    /// 
    /// This service can also draw special lines if markings have been selected
    /// </summary>
    class LineDrawerService
    {
        /// <summary>
        /// When diagnostics are on, this layer is registered with the section's diagnostic layers,
        /// so it can be cleaned up later.
        /// </summary>
        private const string DebugLayer = @"123SlopeLine_debug_line_draw";

        TransactionWrapper _tw;
        SectionEntities sectionEntities;
        PathConfig config;
        PathSection section;
        public LineDrawerService(TransactionWrapper tw, PathConfig config, SectionEntities sectionEntities, PathSection section)
        {
            _tw = tw;
            this.config = config;

            //can re-use existing layer only if we don't draw the text - cleanup at the end.
            tw.Db.AddLayerIfDoesntExist(config.LayerShortLine);

            // The short-line layer is also listed as a diagnostic layer for end-of-run cleanup.
            sectionEntities.DiagnosticLayers.Add(config.LayerShortLine);
            if(config.DrawDiagnostics)
            {

                tw.Db.AddLayerIfDoesntExist(DebugLayer);

                sectionEntities.DiagnosticLayers.Add(DebugLayer);
            }

            this.sectionEntities = sectionEntities;

            this.section = section;
        }


        /// <summary>
        /// Main method
        /// </summary>
        /// <param name="results"></param>
        /// <param name="sourceIsHigher"></param>
        /// <param name="filter"></param>
        /// <param name="heightIs0"></param>
        public void DrawShortLines(List<LinePointResult> results, bool sourceIsHigher, DrawFilter filter, bool heightIs0 = false)
        {
            var color = Color.FromColor(config.ShortLineColor);

            var oneColored = false;
            foreach (var result in results)
            {
                if (!filter.IsPointDrawn(section.Index, result.PointIndex))
                    continue;

                    //if it doesn't exist, it is not countes as processed       
                if (!result.IsPointFound)
                {
                    if (config.DrawDiagnostics)
                    {
                        var cd = _tw.CreateEntity<Circle>();
                        cd.Center = result.SourcePoint.Point;
                        cd.Diameter = .5;
                        sectionEntities.AddDiagnostic(cd.Id);
                    }
                    continue;
                }


                var p = _tw.CreateEntity<Line>(config.LayerShortLine);
                p.Color = color;
                
                p.StartPoint = result.SourcePoint.Point;
                p.EndPoint = result.IntersectionPoint.Point;

                // Every second drawn line is scaled by ShortLineWidthScale while staying anchored
                // at the higher side. It keeps the source end when the source is higher, and
                // otherwise keeps the intersection end.
                if (oneColored)
                {
                    var normal = p.StartPoint.GetVectorTo(p.EndPoint).GetNormal();
                    var newLength = p.Length * config.ShortLineWidthScale;

                    if (sourceIsHigher)
                        p.EndPoint = p.StartPoint.Add(normal * newLength);
                    else
                        p.StartPoint = p.EndPoint.Add( - normal * newLength);
                }

                // Flattening to Z=0 happens after shortening, so the direction and length are
                // worked out from the 3D points.
                if(heightIs0)
                {
                    p.StartPoint = p.StartPoint.GetOnZ(0);
                    p.EndPoint = p.EndPoint.GetOnZ(0);
                }

                oneColored = !oneColored;

                sectionEntities.Add(p.Id);
            }
        }
    }
}
