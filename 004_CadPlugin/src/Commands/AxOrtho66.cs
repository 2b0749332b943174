/*
 * Builds 3D cross-section polylines along a picked 2D axis polyline from a station file. The user
 * picks the axis and a .066/.66 file, and ImportExport066.LoadFileSimple turns its lines into
 * TStation objects. The distinct level-line numbers found in those stations are offered through
 * LevellineChoser. Each chosen level line gets one transaction, and every station on the axis gets
 * a Polyline3d whose vertices lie at its perpendicular offsets, with heights taken from the file.
 */
namespace CadPlugin.Commands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using CadPlugin.GUI;
    using CadPlugin.Profilers;

    class AxOrtho66 {

        public static void LoadStation3DPolylines(Document document) {
            var editor = document.Editor;
            var db = document.Database;

            // entity select
            PromptEntityOptions entOpt = new PromptEntityOptions("Achslinie wählen:");
            PromptEntityResult entRes;
            entRes = editor.GetEntity(entOpt);
            if (entRes.Status != PromptStatus.OK) return;

            Polyline polyline;
            using (Transaction tx = db.TransactionManager.StartTransaction()) {
                DBObject obj = tx.GetObject(entRes.ObjectId, OpenMode.ForRead);
                polyline = obj as Polyline;
                if (polyline == null) {
                    editor.WriteMessage("Objekt ist keine Polylinie!");
                    return;
                }
            }
            // file select
            FileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            dlg.Filter = "066 Datei (.066,.66)|*.066;*.66";
            if (dlg.ShowDialog() != DialogResult.OK) {
                editor.WriteMessage("Datei nicht gewählt!");
                return;
            }
            List<TStation> stations = ImportExport066.LoadFileSimple(File.ReadAllLines(dlg.FileName));
            if (stations.Count == 0) {
                editor.WriteMessage("066 Datei Fehler");
                return;
            }
            // Each list from GetOtherPoints is keyed by the truncated X of its first point, and
            // the dictionary keeps only distinct keys; first X values 1.0, 1.7 and 2.0 give keys 1
            // and 2.
            Dictionary<int, bool> hDict = new Dictionary<int, bool>();
            foreach (TStation station in stations) {
                foreach (List<MyUtilities.Geometry.Point2d> points in station.GetOtherPoints()) {
                    int h = (int)points[0].X;
                    if (!hDict.ContainsKey(h)) hDict.Add(h, true);
                }
            }
            int hForTest = 0;
            List<int> hList = new List<int>();
            foreach (int h in hDict.Keys) hList.Add(h);
            if (hList.Count == 0) {
                editor.WriteMessage("Keine Horizontal in Datei, Abbruch");
                return;
            }
            // A null result from the chooser means the user cancelled.
            List<int> selectedHs = LevellineChoser.ChoseLevelline(hList);
            if (selectedHs == null) { 
                editor.WriteMessage("Abbruch");
                return;
            }
            stations.Sort(StationsComparer);
            foreach(int levelline in selectedHs) {
                hForTest = levelline;
                using (Transaction tx = db.TransactionManager.StartTransaction()) {
                    BlockTable bt = tx.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tx.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // The polyline is read again inside this transaction, because the object from
                    // the first, already disposed transaction is no longer open.
                    DBObject obj = tx.GetObject(entRes.ObjectId, OpenMode.ForRead);
                    polyline = obj as Polyline;

                    for (int i = 0; i < stations.Count; i++) {
                        double distance = stations[i].Distance;
                        Point3d point3;
                        try {
                            point3 = polyline.GetPointAtDist(distance);
                        } catch (Exception) {
                            // when the station is off the polyline
                            continue;
                        }
                        List<MyUtilities.Geometry.Point2d> points = null;
                        foreach (List<MyUtilities.Geometry.Point2d> otherPoints in stations[i].GetOtherPoints()) {
                            // Takes the first points list whose first X truncates to the current
                            // level line; the later points in that list hold the offsets and
                            // heights.
                            if ((int)otherPoints[0].X == hForTest) {
                                points = otherPoints;
                                break;
                            }
                        }
                        // A station with no list for this level line gets no polyline.
                        if (points == null) continue;

                        double parameter = polyline.GetParameterAtDistance(distance);

                        Vector3d direction = new Vector3d();
                        // is curve
                        if (polyline.GetSegmentType((int)parameter) == SegmentType.Arc) {

                            double pInt = parameter;
                            double pFrac = pInt - (int)pInt;
                            double calcLength = 0;
                            if (pFrac > 0.5)
                                calcLength = distance - 0.001;
                            else
                                calcLength = distance + 0.001;
                            Point3d pointX = polyline.GetPointAtDist(calcLength);
                            // When sampling behind, the two points are swapped so the direction
                            // still runs from the earlier to the later distance; point3 then holds
                            // the earlier sample.
                            if (pFrac > 0.5) {
                                Point3d p0 = pointX;
                                pointX = point3;
                                point3 = p0;
                            }
                            direction = new Vector3d(pointX.X - point3.X, pointX.Y - point3.Y, 0);
                        }
                        //is Line
                        else {
                            // On a straight segment the direction is the segment's start-to-end
                            // vector, whatever its length.
                            LineSegment2d line = polyline.GetLineSegment2dAt((int)parameter);
                            direction = new Vector3d(line.EndPoint.X - line.StartPoint.X, line.EndPoint.Y - line.StartPoint.Y, 0);
                        }

                        double addX = direction.X;
                        double addY = direction.Y;

                        // Left is the direction turned 90 degrees counterclockwise and right is it
                        // turned clockwise; for a direction (1,0), left is (0,1) and right is
                        // (0,-1).
                        Vector3d leftVector = new Vector3d(0d - addY, addX, 0d);
                        Vector3d rightVector = new Vector3d(addY, 0d - addX, 0d);

                        Polyline3d axPoly = new Polyline3d();
                        axPoly.SetDatabaseDefaults();
                        btr.AppendEntity(axPoly);
                        tx.AddNewlyCreatedDBObject(axPoly, true);

                        // first points row is station X stabdard
                        for (int k = 1; k < points.Count; k++) {
                            double length = points[k].X;
                            Vector3d addVector = rightVector;
                            if (length < 0.0) {
                                addVector = leftVector;
                                length *= -1;
                            }
                            // The side vector is scaled to unit length and then to the absolute
                            // offset, so an offset of -2.5 with direction (1,0) puts the vertex at
                            // the station point plus (0,2.5).
                            double vectorLength = 1 / addVector.Length;
                            addVector = addVector.MultiplyBy(vectorLength * length);
                            addVector = addVector.Add(point3.GetAsVector());
                            PolylineVertex3d axVertex = new PolylineVertex3d(new Point3d(addVector.X, addVector.Y, points[k].Y));
                            axPoly.AppendVertex(axVertex);
                        }
                    }
                    tx.Commit();
                }
            }
        }

        /// <summary>
        /// Compares distances scaled by 1000 and truncated to int, so 12.3456 counts as 12345 and
        /// stations less than a thousandth apart can compare as equal.
        /// </summary>
        private static int StationsComparer(TStation t1, TStation t2) {
            return ((int)(t1.Distance * 1000d)) - ((int)(t2.Distance * 1000));
        }

    }
}
