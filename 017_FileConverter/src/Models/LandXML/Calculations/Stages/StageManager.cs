/*
 * Computes points along a LandXML spiral at a given interval. The data passes through the reverse
 * and coordinate-frame stages, the calculation stage produces points in the local frame, and the
 * two stages are then reverted in opposite order, bringing the data and points back to world
 * coordinates. The section's own start and end points are added around the computed ones, and with
 * diagnostics the result is also drawn.
 */
using FileConverter.Axis.Models; using FileConverter.Clothoide; using System.Collections.Generic;
using FileConverter.Clothoide.Calculations.Stages; using Autodesk.AutoCAD.ApplicationServices; using Autodesk.AutoCAD.Geometry;
namespace FileConverter.Models.LandXML.Calculations.Stages
{
    class StageManager
    {
        public static List<Point3d> GetInterpolatedPoints(Document doc, LandXMLSectionSpiral section, double interval, bool diagnostics)
        {
            ClothoideStageData data = ClothoideStageData.CreateFrom(section);
            Stage1_Reverse stage1 = new Stage1_Reverse();
            Stage2_CoordinateSystem stage2 = new Stage2_CoordinateSystem();
            Stage3_Calculation stage3 = new Stage3_Calculation();
            stage1.Apply(data);
            stage2.Apply(data);
            ClothoideResult result = stage3.Apply(data, interval);
            // Stage 2 must revert before stage 1 so the frame is undone before the point order is
            // reversed.
            stage2.Revert(data, result);
            stage1.Revert(data, result);
            result.Points.Insert(0, section.StartPoint);        // Ensure start point included (aswell as apropriate direction)
            result.Points.Add(section.EndPoint);                // Ensure end point included (aswell as apropriate direction)
            if (diagnostics)
                FinalClothoideDrawer.Draw(doc, data, result, stage2.LocalWorld, true, true);
            return result.Points;
        }
    }
}
