/*
 * Command helpers for pipe creation. CreateShaftPipe asks for the water direction and passes it to
 * CreatePipe.Start. The private helpers read a segment length, a diameter and a slope from the
 * editor and report through their bool result whether the input was accepted. The chosen direction
 * is kept in a static field and offered as the default next time.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using CadPlugin.Common;
using CadPlugin.Sewage.Create;


namespace CadPlugin.Commands
{
    class PipeBySegment
    {
        /// <summary>
        /// Each monitor event overwrites CurrentPoint with a copy of the editor's computed point.
        /// </summary>
        class PointMonitor
        {
            internal Point3d CurrentPoint;
            internal void PointMonitorEvent(
              object sender,
              PointMonitorEventArgs e)
            {
                CurrentPoint =
                  new Point3d(
                    e.Context.ComputedPoint.X,
                    e.Context.ComputedPoint.Y,
                    e.Context.ComputedPoint.Z
                  );
            }
        }

        /// <summary>
        /// Static, so the last chosen direction persists across calls and becomes the prompt
        /// default.
        /// </summary>
        static WaterDirection LastUsed = WaterDirection.Downstream;

        internal static void CreateShaftPipe(Document doc)
        {
            PromptKeywordOptions dirOptions = new PromptKeywordOptions("Water direction ");
            string[] directions = new string[] { "Downstream", "Upstream" };
            string defaultValue = LastUsed == WaterDirection.Downstream ? directions[0] : directions[1];
            dirOptions.Keywords.Add(directions[0], directions[0]);
            dirOptions.Keywords.Add(directions[1], directions[1]);
            dirOptions.Keywords.Default = defaultValue;
            PromptResult dirResult = doc.Editor.GetKeywords(dirOptions);
            if (dirResult.Status != PromptStatus.OK) return;
            var selectedDir = WaterDirection.Downstream;
            // Only the Upstream keyword selects Upstream; every other accepted result keeps
            // Downstream.
            if (dirResult.StringResult == directions[1]) selectedDir = WaterDirection.Upstream;
            LastUsed = selectedDir;
            CreatePipe.Start(doc, selectedDir);
        }

        private static bool GetSegmentLength(Editor ed, ref double length)
        {
            PromptDoubleOptions pdo =
              new PromptDoubleOptions("Type segment length:");
            PromptDoubleResult idc =
              ed.GetDouble(pdo);
            // length is written even when the prompt is cancelled, so callers must check the
            // returned bool first.
            length = idc.Value;
            return idc.Status == PromptStatus.OK;
        }

        private static bool GetDiameter(Editor ed, ref double diameter)
        {
            PromptDoubleOptions pdo =
              new PromptDoubleOptions("Type shaft radius:");
            pdo.DefaultValue = 1.0;
            PromptDoubleResult idc =
              ed.GetDouble(pdo);
            diameter = idc.Value;
            // The prompt asks for a radius, so the value is doubled: the default 1.0 gives a
            // diameter of 2.0. A zero radius returns false even when the prompt succeeded.
            diameter = diameter * 2;
            if (diameter == 0)
                return false;
            return idc.Status == PromptStatus.OK;
        }

        private static bool GetSlope(Editor ed, ref double slope, bool slopeExists = false)
        {
            // When slopeExists is true, the incoming slope is shown with two decimals and offered
            // as the default.
            PromptDoubleOptions pdo =
              new PromptDoubleOptions("Type slope in % " + (slopeExists ? $" (current slope: {slope.ToStringInvariant(2, false)})":"") + ":");
            if(slopeExists)
                pdo.DefaultValue = slope;
            PromptDoubleResult idc =
              ed.GetDouble(pdo);
            if (idc.Status != PromptStatus.OK)
                return false;
            // Input is a percentage, so 2.5 becomes 0.025. On cancel, slope keeps its previous
            // value.
            slope = idc.Value / 100;
            return true;
        }
    }
}
