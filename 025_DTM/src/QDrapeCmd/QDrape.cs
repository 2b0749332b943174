/*
 * Projects selected lines onto a terrain described by 3D break lines. Run first asks for break
 * lines, then for the lines to project, and stores each set in a field that Drape reads, so both
 * loads must finish before Drape. Break lines come from Line entities and from 3D polylines split
 * into straight segments. For each projected line, its plan-view crossings with the break lines
 * are lifted to the break line's height at that point, sorted along the line and drawn as one
 * polyline. A selection that gives no usable line throws, which ends the command.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
using Utility;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using LineSegment2d = Autodesk.AutoCAD.Geometry.LineSegment2d;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Polyline3d = Autodesk.AutoCAD.DatabaseServices.Polyline3d;
using PolylineVertex3d = Autodesk.AutoCAD.DatabaseServices.PolylineVertex3d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Exception = System.Exception;

namespace DTM.QDrapeCmd
{
    public class QDrape
    {

        /// <summary>
        /// Break line segments in full 3D; their Z values give the height of each projected point.
        /// </summary>
        private List<LineInfo3D> _breaklineList;
        /// <summary>
        /// Lines to project; DrapeLine uses only their plan (XY) coordinates.
        /// </summary>
        private List<LineInfo3D> _drapeLinesList;


        public void Run()
        {
            LoadBreaklines();
            LoadDrapeLines();

            Drape();

        }

        /// <summary>
        /// Turns the selected Lines and 3D polylines into straight 3D segments and stores them in
        /// _breaklineList; other entity types are ignored.
        /// </summary>
        private void LoadBreaklines()
        {
            Helper.editor.WriteMessage("\nWähle Bruchkanten");



            var selected = ObjectSelector.SelectMultipleEntities();

            var breaklines = new List<LineInfo3D>();
            int AnzahlEntities = 0;
            var entitieIds = selected.GetObjectIds();
            using (var tr = Helper.database.TransactionManager.StartTransaction())
            {
                foreach (var id in entitieIds)
                {
                    var entity = tr.GetObject(id, OpenMode.ForRead) as Entity;

                    var breakline = entity as Line;
                    if (breakline is not null)
                    {
                        AnzahlEntities++;
                        // A line whose ends coincide in plan view, such as a vertical or
                        // zero-length line, has no extent in plan to be crossed, so it is skipped.
                        if (breakline.StartPoint.ToPoint2d_Em() == breakline.EndPoint.ToPoint2d_Em())
                        {
                            continue;
                        }
                        breaklines.Add(new LineInfo3D(breakline.StartPoint, breakline.EndPoint));
                    }
                    else
                    {
                        var polyline = entity as Polyline3d;
                        if (polyline is not null)
                        {
                            AnzahlEntities++;
                            // A simple 3D polyline is split at its vertices; consecutive vertices
                            // with equal positions are skipped, so vertices A, B, B, C give the
                            // segments A-B and B-C.
                            if (polyline.PolyType == Poly3dType.SimplePoly)
                            {
                                var curvedLines = new List<PolylineVertex3d>();

                                var enumerator = polyline.GetEnumerator();
                                while (enumerator.MoveNext())
                                {
                                    var vId = (ObjectId)enumerator.Current;
                                    var vertex = (PolylineVertex3d)vId.GetObject(OpenMode.ForRead)!;
                                    curvedLines.Add(vertex);
                                }

                                for (int index = 0; index < curvedLines.Count - 1; index++)
                                {
                                    if (curvedLines[index].Position == curvedLines[index + 1].Position)
                                        continue;
                                    breaklines.Add(new LineInfo3D(curvedLines[index].Position, curvedLines[index + 1].Position));
                                }
                            }
                            else
                            {

                                // Other polyline types are sampled every 0.5 drawing units along
                                // their length, and the last sample sits exactly at the end.
                                // Length 1.2 gives distances 0, 0.5, 1.0 and 1.2, and length 0
                                // gives a single point and no segments.
                                var maxLength = 0.5;
                                var currentDist = 0d;
                                var points = new List<Point3d>();

                                while (true)
                                {
                                    points.Add(polyline.GetPointAtDist(currentDist));
                                    // The loop stops on exact equality with Length, which is
                                    // reached because the step below assigns Length itself rather
                                    // than adding to the distance.
                                    if (currentDist == polyline.Length)
                                        break;
                                    if (currentDist + maxLength > polyline.Length)
                                    {
                                        currentDist = polyline.Length;
                                        continue;
                                    }

                                    currentDist += maxLength;
                                }

                                for (int index = 0; index < points.Count - 1; index++)
                                {
                                    if (points[index] == points[index + 1])
                                        continue;
                                    breaklines.Add(new LineInfo3D(points[index], points[index + 1]));
                                }
                            }

                        }
                    }

                }
            }

            _breaklineList = breaklines;
            // Throwing here ends Run before the second selection is requested.
            if (_breaklineList.Count == 0)
            {
                throw new Exception("Must select Line");
            }

        }
        /// <summary>
        /// Only Line entities are taken as lines to project; lines with coinciding plan endpoints
        /// are skipped, as with break lines.
        /// </summary>
        private void LoadDrapeLines()
        {
            Helper.editor.WriteMessage("\nZu projezierende Linien wählen");



            var selected = ObjectSelector.SelectMultipleEntities();

            var infoList = new List<LineInfo3D>();
            int AnzahlEntities = 0;

            var entitieIds = selected.GetObjectIds();
            using (var tr = Helper.database.TransactionManager.StartTransaction())
            {
                foreach (var id in entitieIds)
                {
                    var entity = tr.GetObject(id, OpenMode.ForRead) as Entity;

                    var line = entity as Line;
                    if (line is not null)
                    {
                        AnzahlEntities++;
                        if (line.StartPoint.ToPoint2d_Em() == line.EndPoint.ToPoint2d_Em())
                        {
                            continue;
                        }
                        infoList.Add(new LineInfo3D(line.StartPoint, line.EndPoint));
                    }



                }
            }



            _drapeLinesList = infoList;
            if (_drapeLinesList.Count == 0)
            {
                throw new Exception("Must select Line");
            }



        }


        /// <summary>
        /// Each line is handled independently and produces its own polyline.
        /// </summary>
        private void Drape()
        {
            foreach (var line in _drapeLinesList)
            {
                DrapeLine(line);
            }
          

        }


        /// <summary>
        /// Finds where the line crosses each break line in plan view and takes the break line's 3D
        /// point there. It orders these points along the line and draws them as a polyline.
        /// </summary>
        private void DrapeLine(LineInfo3D lineInfo)
        {
            var line2d = new LineSegment2d(lineInfo.StartPoint2D, lineInfo.EndPoint2D);

            List<Point3d> intersectionPoints = new List<Point3d>();
            foreach (var bline in _breaklineList)
            {
                // Break lines whose plan projection does not cross this segment, as judged by
                // Helper.DoLineSegmentsIntersect, are skipped before the exact intersection is
                // computed.
                if (!Helper.DoLineSegmentsIntersect(line2d.StartPoint.X, line2d.StartPoint.Y, line2d.EndPoint.X, line2d.EndPoint.Y,
                      bline.StartPoint.X,
                      bline.StartPoint.Y,
                      bline.EndPoint.X,
                      bline.EndPoint.Y))
                {
                    continue;
                }

                var points = line2d.IntersectWith(new LineSegment2d(bline.StartPoint.ToPoint2d_Em(), bline.EndPoint.ToPoint2d_Em()));

                if (points is null || points.Length == 0)
                    continue;

                // A line along the Z axis through the plan crossing; the closest point on the 3D
                // break line to it lies above or below the crossing and carries the break line's
                // height there.
                var temp = new Line3d(points[0].ToPoint3d_Em(), Vector3d.ZAxis);

                var mainLine = new Line3d(bline.StartPoint, bline.EndPoint);
                var intersection = mainLine.GetClosestPointTo(temp);
                // This exception leaves the loop over _drapeLinesList, so no further lines are
                // draped.
                if (intersection is null || intersection.Length == 0)
                    throw new Exception("Ne intersection, but it should be!");
                intersectionPoints.Add(intersection[0].Point);
            }

            // A plan angle of 0 or π means the line runs along the X axis, where all points share
            // one Y, so the points are sorted by X; any other direction sorts by Y. A straight
            // line is monotone in the chosen coordinate, so either order follows the line, e.g.
            // direction (1,1) sorts by Y.
            if (lineInfo.GetVector2d().Angle != 0 && lineInfo.GetVector2d().Angle != Math.PI)
            {
                intersectionPoints = intersectionPoints.OrderBy(o => o.Y).ToList();
            }
            else
            {
                intersectionPoints = intersectionPoints.OrderBy(o => o.X).ToList();
            }

            // Drawn on a fixed layer in amber, RGB 255, 191, 0.
            Helper.DrawPolyline(intersectionPoints, "torvolio_DGM_Projeziert", Autodesk.AutoCAD.Colors.Color.FromRgb(255, 191, 0));
        }








    }
}
