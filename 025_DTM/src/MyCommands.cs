/*
 * Registers the AutoCAD commands DTM, DRAPE, TEST and TEST2. Each command first stores the active
 * document's editor, database and document in the static Helper fields, which later helper and
 * manager calls read. DTM loads the terrain-model manager state from the drawing and shows a
 * dialog where the user picks an operation. It then runs that operation on the DtmManager
 * singleton and finally writes the manager state back with UpdateXrecord. DRAPE hands its work to
 * QDrape, TEST triangulates the vertices of selected polylines with Triangle.NET and draws the
 * triangles as faces, and TEST2 collects the three edges of each selected face.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;

using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;

using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Polyline3d = Autodesk.AutoCAD.DatabaseServices.Polyline3d;
using Utility;
using System.Linq;
using DTM.DTM.Models;
using DTM.DTM;
using DTM.DTM.Views;
using DTM.Save;
using System.Windows.Forms;
using System.Linq.Expressions;
using System.Windows.Interop;

[assembly: CommandClass(typeof(DTM.MyCommands))]

namespace DTM
{
    /// <summary>
    /// The class holds no fields, so commands share state only through the static Helper members
    /// and the DtmManager singleton.
    /// </summary>
    public class MyCommands
    {

        #region CommandDtm


        /// <summary>
        /// Sets up the shared Helper context and loads the manager state. It shows the modal
        /// dialog, runs the chosen operation on the active model, and saves the state again. The
        /// dialog's values (Operation, FilePath, SecondDtm, drawType) are read only after
        /// ShowDialog returns.
        /// </summary>
        [CommandMethod("DTM")]
        public async void CommandDtm()
        {
            // Helper members are static, so they are reset to the current document on every
            // command; otherwise they could still refer to the document of an earlier command.
            var ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            var db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            Helper.editor = ed;
            Helper.database = db; 
            Helper.document = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // State is read from the drawing before Instance is initialized and before the dialog
            // reads DrawTypeValue from it.
            DtmManager.LoadFromDB();

            DtmManager.Instance.Initialize();
            
            var dialog = new DtmNewDialog();
            dialog.SetDrawType(DtmManager.Instance.DrawTypeValue);
            // The closure fills settings when the dialog raises RebFileToBeSelected, and the same
            // object is passed to ExportReb after the dialog closes; the handler returns false
            // when ExportRebPrepare gives null.
            RebExportSettings settings = null;
            dialog.RebFileToBeSelected += delegate
            {
                settings = DtmManager.Instance.ExportRebPrepare();
                return settings != null;
            };                   
            dialog.ShowDialog();
            
            // With no active model after the dialog, the state is still saved but no operation
            // runs and the dialog's draw type is not copied back.
            if (DtmManager.Instance.ActiveDtm == null)
            {
                DtmManager.Instance.UpdateXrecord();
                return;
            }

            DtmManager.Instance.DrawTypeValue = dialog.drawType;

            // Each case works on the active model; DtmIntersection, CalculateMass and
            // TriangleMiddleHeightMark also take the second model picked in the dialog.
            switch (dialog.Operation)
            {
                case DtmOperation.Triangulate:
                    DtmManager.Instance.DelaunayTriangulation();
                    break;
                case DtmOperation.Draw:
                    DtmManager.Instance.Draw();
                    break;
                case DtmOperation.Drape:
                    DtmManager.Instance.Drape();
                    break;
                case DtmOperation.FlipEdge:
                    DtmManager.Instance.FlipEdge();
                    break;
                case DtmOperation.ExportXml:
                    DtmManager.Instance.ExportXml(dialog.FilePath, Helper.document.Name);
                    break;
                case DtmOperation.ImportXml:
                    // ImportXml fills this list through the ref parameter; each inner list is one
                    // break line, which drawBreakLines may then draw.
                    var breaklines = new List<List<Point3d>>();
                    DtmManager.Instance.ImportXml(dialog.FilePath, ref breaklines);
                    drawBreakLines(breaklines);
                    break;
                case DtmOperation.CreateSlope:
                    DtmManager.Instance.CreateSlope();
                    break;
                case DtmOperation.MarkLine:
                    DtmManager.Instance.MarkLine();
                    break;
                case DtmOperation.MarkIsolinePoint:
                    DtmManager.Instance.MarkIsolinePoint();
                    break;
                case DtmOperation.DtmIntersection:
                    DtmManager.Instance.DtmIntersection(dialog.SecondDtm);
                    break;
                case DtmOperation.CalculateMass:
                    DtmManager.Instance.CalculateMass(dialog.SecondDtm);
                    break;
                case DtmOperation.PointNumbering:
                    DtmManager.Instance.PointNumbering();
                    break;
                case DtmOperation.FaceNumbering:
                    DtmManager.Instance.FaceNumbering();
                    break;
                case DtmOperation.ImportReb:
                    DtmManager.Instance.ImportReb(dialog.FilePath);
                    break;
                case DtmOperation.ExportReb:
                    DtmManager.Instance.ExportReb(dialog.FilePath, settings);
                    break;

                case DtmOperation.ExportReadable:
                    // The waiting form is shown modelessly while ExportReadable runs on this
                    // thread, and it is closed once the export returns.
                    var form = new WaitingForm();
                    form.Shown += (_, __) => form.BeginInvoke((Action)delegate
                    {
                    });
                    form.Show();
                    DtmManager.Instance.ExportReadable();

                    form.Close();
                    break;
                case DtmOperation.TriangleSideLengthMark:
                    DtmManager.Instance.TriangleSidesLengthMarking();
                    break;
                case DtmOperation.TriangleAreaMark:
                    DtmManager.Instance.TriangleAreaMarking();
                    break;
                case DtmOperation.TriangleSlopeMarkText:
                    DtmManager.Instance.TriangleSlopeMarkingText();
                    break;
                case DtmOperation.TriangleSlopeMarkColor:
                    DtmManager.Instance.TriangleSlopeMarkingColor();
                    break;
                case DtmOperation.TriangleMiddleHeightMark:
                    DtmManager.Instance.TriangleMiddleHeightMark(dialog.SecondDtm);
                    break;
                // None runs nothing, but UpdateXrecord below still runs.
                case DtmOperation.None:
                    break;
            }

            // Reached after every operation, so any manager state an operation changes is written
            // back to the drawing.
            DtmManager.Instance.UpdateXrecord();
        }



        

        /// <summary>
        /// Draws each point list as one 3D polyline in model space within a single transaction.
        /// When the list has entries, the user is first asked whether to draw the break lines, and
        /// any answer other than Yes ends without drawing. An empty list gets no prompt and adds
        /// nothing.
        /// </summary>
        private void drawBreakLines(List<List<Point3d>> breaklines)
        {
            if (breaklines.Any())
            {
                var dr = System.Windows.Forms.MessageBox.Show("Bruchkanten Zeichnen?", "", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                if (dr != DialogResult.Yes)
                    return;
            }


            var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database database = doc.Database;



            using (var transaction = database.TransactionManager.StartTransaction())
            {
                var blockTable = transaction.GetObject(database.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
                var btr = transaction.GetObject(blockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                foreach (var breaklist in breaklines)
                {

                    // A Polyline3d must be in the database before AppendVertex is called, so it is
                    // appended to model space and registered with the transaction before its
                    // vertices are added.
                    var polyline = new Autodesk.AutoCAD.DatabaseServices.Polyline3d();
                    btr.AppendEntity(polyline);
                    transaction.AddNewlyCreatedDBObject(polyline, true);

                    foreach (var point in breaklist)
                    {
                        var vertex = new Autodesk.AutoCAD.DatabaseServices.PolylineVertex3d();
                        vertex.Position = point;
                        polyline.AppendVertex(vertex);
                        vertex.Dispose();
                    }
                }
                // Without Commit the transaction would be aborted on dispose and the new polylines
                // discarded.
                transaction.Commit();
            }



        }
        #endregion
        #region DrapeCommand 
        /// <summary>
        /// Sets the shared Helper context and runs QDrape, which prompts for break lines and then
        /// for the lines to project.
        /// </summary>
        [CommandMethod("DRAPE")]
        public void DrapeCommand()
        {
            var ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            var db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            Helper.editor = ed;
            Helper.database = db;
            Helper.document = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            QDrapeCmd.QDrape qDrape = new QDrapeCmd.QDrape();
            qDrape.Run();

        }

        #endregion
        #region TestCommand

        /// <summary>
        /// Gathers the vertices of every selected object that PolylineReader recognizes as a
        /// polyline and removes repeated points. It triangulates them with the sweep-line algorithm
        /// and draws each triangle through Helper.DrawFace.
        /// </summary>
        [CommandMethod("TEST")]
        public void TestCommand()
        {


            var ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            var db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            Helper.editor = ed;
            Helper.database = db;
            Helper.document = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            var selected = ObjectSelector.SelectMultipleEntities();


            var listOfPoints = new List<Point3d>();



            foreach (SelectedObject o in selected)
            {
                if (PolylineReader.IsAnyPolyline(o.ObjectId))
                {
                    var ps = PolylineReader.ReadAnyPolyline(o.ObjectId);
                    listOfPoints.AddRange(ps);

                }


            }
            // Repeated points are removed so each point enters the input geometry once; the
            // segment indices below refer to positions in this list.
            listOfPoints = listOfPoints.Distinct().ToList();
            TriangleNet.Geometry.InputGeometry inputGeometry = new TriangleNet.Geometry.InputGeometry(listOfPoints.Count);
            foreach (var p in listOfPoints)
            {
                inputGeometry.AddPoint(p.X, p.Y, p.Z);
            }
            // Joins each point to the next and wraps the last back to index 0, making one closed
            // ring in list order; with three points the segments are 0-1, 1-2 and 2-0.
            for (int i = 0; i < listOfPoints.Count; i++)
            {
                inputGeometry.AddSegment(i, (i + 1) % listOfPoints.Count); // Verbindet den letzten Punkt mit dem ersten
            }
            var mesh = new TriangleNet.Mesh();
            mesh.Behavior.Algorithm = TriangleNet.TriangulationAlgorithm.SweepLine;
            mesh.Triangulate(inputGeometry);
            // Each mesh triangle becomes a DTM triangle whose P0 to P2 are vertex keys; the loop
            // below looks these keys up in the mesh's vertex dictionary to set the triangle's
            // corner coordinates.
            var tdtms = mesh.TrianglesDictonary.Select(t =>
            {
                return t.Value.ToTriangleDtm_Em();
            }).ToList();


            foreach (var t in tdtms)
            {
                t.Point0 = mesh.VerticesDictionary[t.P0].ToPoint3d_Em();
                t.Point1 = mesh.VerticesDictionary[t.P1].ToPoint3d_Em();
                t.Point2 = mesh.VerticesDictionary[t.P2].ToPoint3d_Em();
            }
            foreach (var t in tdtms)
            {

              
                Helper.DrawFace(t.Point0, t.Point1, t.Point2);
            }
            
        }





        /// <summary>
        /// Opens each selected object read-only and, for every Face, counts it and records its
        /// three edges (0-1, 1-2, 2-0) as LineInfo3D.
        /// </summary>
        [CommandMethod("TEST2")]

        public void TestCommand2()
        {
            var ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            var db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            Helper.editor = ed;
            Helper.database = db;
            Helper.document = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            var selected = ObjectSelector.SelectMultipleEntities();
            var lineinfoList = new List<LineInfo3D>();
            int AnzahlFaces = 0;
            using (var tr = Helper.document.TransactionManager.StartTransaction())
            {
                var objIds = selected.GetObjectIds();
                foreach (var id in objIds)
                {

                    // The as-cast gives null for entities that are not faces, so those are
                    // skipped.
                    var face = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Face;
                    if (face is not null)
                    {
                        AnzahlFaces++;
                        lineinfoList.Add(new LineInfo3D(face.GetVertexAt(0), face.GetVertexAt(1)));
                        lineinfoList.Add(new LineInfo3D(face.GetVertexAt(1), face.GetVertexAt(2)));
                        lineinfoList.Add(new LineInfo3D(face.GetVertexAt(2), face.GetVertexAt(0)));
                    }

                }

            }



        }

        #endregion
    }

}
