/*
 * Asks the user in the document's editor for a start point, then, for each vehicle in turn, drags
 * a rubber-band line from the current point to that vehicle's rear point. Each picked segment is
 * added to the drawing as a Line, and its end becomes the start of the next vehicle's segment. The
 * result holds the start point and one direction vector per vehicle. If the user stops dragging
 * early, the missing directions are filled with the last picked one, or with the Y axis if none
 * was picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autotrack.Views.Jigs;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

namespace Autotrack.Helpers
{
    public class InitialPosition
    {
        public Point2d Start { get; set; }
        public List<Vector2d> Directions { get; } = new List<Vector2d>();
    }
    public class ComplexVehiclePositionSelection
    {
        public static InitialPosition GetPosition(Document doc, int vehicleCount)
        {
            using (doc.LockDocument())
            {
                string start = "Wähle Start-Position:";
                PromptPointOptions ppOptions = new PromptPointOptions(start);
                ppOptions.AllowArbitraryInput = false;
                ppOptions.AllowNone = true;
                PromptPointResult ppRes = doc.Editor.GetPoint(ppOptions);
                var startPoint = new Point2d();
                // Pressing Enter without a point (status None) keeps the default Point2d, the
                // origin; any other non-OK status, such as Escape, ends the selection with null.
                if (ppRes.Status == PromptStatus.None)
                {
                }
                else if (ppRes.Status == PromptStatus.OK)
                {
                    startPoint = ppRes.Value.GetAs2d();
                }
                else return null;

                InitialPosition pos = new InitialPosition();
                pos.Start = startPoint;

                // The hint tells the user that Escape at this stage gives the vertical direction,
                // which matches the Y-axis fallback applied after the loop.
                doc.Editor.WriteMessage("* mit ESC in vertikale Richtung\n");

                var point = startPoint.GetAs3d();
                var toDelete = new List<ObjectId>();
                for (int i = 0; i < vehicleCount; i++)
                {
                    var jigger = new LineJig(point);

                    ppOptions = new PromptPointOptions(
                        $"Vehicle[{i + 1}]: Select rear point" +
                        $"  (length is irrelevant):\n");
                    ppOptions.AllowNone = true;

                    // Any non-OK drag result, such as Escape, ends the loop, and the remaining
                    // vehicles get padded directions below.
                    var ppResult = doc.Editor.Drag(jigger as Jig);
                    if (ppResult.Status != PromptStatus.OK)
                    {
                        break;
                    }

                    // The vector points from the picked rear point toward the segment's front
                    // point; for example, front (0,0) and rear (0,-5) give (0,5).
                    pos.Directions.Add(jigger.CurrentPosition.To2d().GetVectorTo(point.GetAs2d()));

                    using (TransactionWrapper tw = doc.StartTransaction())
                    {
                        Line currLine = tw.CreateEntity<Line>();
                        currLine.StartPoint = point;
                        currLine.EndPoint = jigger.CurrentPosition;
                        tw.Commit();
                    }
                    // The next vehicle's segment starts where this vehicle's rear point was
                    // picked, so the segments form a chain.
                    point = jigger.CurrentPosition;
                }

                doc.Erase(toDelete.ToArray());

                // Example: with vehicleCount 3 and two picked directions, the third repeats the
                // second; with none picked, all three are the Y axis.
                var finalAngle = pos.Directions.Any() ? pos.Directions.Last() : Vector2d.YAxis;
                if (!(pos.Directions.Count == vehicleCount))
                    pos.Directions.AddRange(Enumerable.Repeat(finalAngle, vehicleCount - pos.Directions.Count));
                return pos;
            }
        }
    }
}
