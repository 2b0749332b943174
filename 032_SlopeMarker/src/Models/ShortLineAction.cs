/*
 * Writes an MText label at the draw point listing the index, the number of ignored points and the
 * given lines, one per row. When the mark manager enables algorithm display for that index, each
 * ignored point also gets a gray line from the draw point and a small label showing its list
 * position and reason.
 */
using SlopeMarker.Marking.Services;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Models
{
    internal class ShortLineAction : IShortLineAction
    {
        private MarkGroupManager markMgr;

        public ShortLineAction(MarkGroupManager markMgr)
        {
            this.markMgr = markMgr;
        }
        public void Run(TransactionWrapper tw, ShortLineDrawParams data, string[] lines)
        {
            MText text = tw.CreateEntity<MText>();
            text.Location = (data.Point);
            text.TextHeight = (0.05);
            var addedLine = new List<string>();
            addedLine.Add($"{data.Index}");
            // A null IgnoredPoints list is counted as zero.
            addedLine.Add($"Ignored points: {(data.IgnoredPoints?.Count ?? 0)}");

            addedLine.AddRange(lines);
            string line = string.Join("\n", addedLine);
            text.Contents = (line);

            // Without an ignored-points list nothing more is drawn, even when display is enabled
            // for the index.
            if (this.markMgr.DisplayAlgorithmForIndex(data.Index))
                if (data.IgnoredPoints != null)
                {
                    for (int i = 0; i < data.IgnoredPoints.Count; i++)
                    {
                        var ip = data.IgnoredPoints[i];
                        Line l = tw.CreateEntity<Line>();
                        l.Color = (Color.FromColor(System.Drawing.Color.Gray));
                        l.StartPoint = (data.Point);
                        l.EndPoint = (ip.Point);
                        DBText text2 = tw.CreateEntity<DBText>();
                        text2.Color = (l.Color);
                        text2.Height = (0.04);
                        text2.Position = (l.EndPoint);
                        text2.TextString = ($"(Pt. {i}) {ip.Reason}");
                    }
                }
        }
    }
}
