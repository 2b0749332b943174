/*
 * Builds a modal form for creating, defining and managing terrain models (DTMs) from drawing
 * entities. The selection handlers read points, breaklines, 3D face edges and boundary polylines
 * from an AutoCAD selection into public lists and update the count labels through
 * refreshDefinitions. Some actions run while the form stays open: TIN copies the lists into the
 * DtmManager singleton and triangulates, and draw, create, rename, delete and ASCII export also
 * work in place. The others record a DtmOperation, and where needed FilePath or SecondDtm, in
 * public fields and close the form, which leaves those fields as its result. RefreshDtmList
 * rebuilds the model combo from DtmManager and resets selectedDtmNumOfVertices, the count that
 * gates most model actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Utility;
using System.Diagnostics;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Autodesk.AutoCAD.Windows;
using System.Threading.Tasks;

namespace DTM
{
    /// <summary>
    /// The action requested when the form closes; None is the default and the value the exit button
    /// sets.
    /// </summary>
    public enum DtmOperation
    {
        None,
        Points,
        Triangulate,
        FlipEdge,
        Draw,
        Drape,
        PointNumbering,
        FaceNumbering,
        MarkIsolinePoint,
        MarkLine,
        ExportXml,
        ExportReb,
        ExportXmlRealWorldCoordinates,
        ImportXml,
        ImportReb,
        TriangleSideLengthMark,
        TriangleAreaMark,
        TriangleSlopeMarkText,
        TriangleSlopeMarkColor,
        TriangleMiddleHeightMark,
        CreateSlope,
        DtmIntersection,
        CalculateMass,
        ExportReadable,
    }



    public partial class DtmNewDialog : Form
    {
        /// <summary>
        /// Asked before the REB export file dialog opens; the export goes ahead only if the handler
        /// returns true.
        /// </summary>
        public event Func<bool> RebFileToBeSelected;

        /// <summary>
        /// Read after the form closes; it stays None unless a handler sets it just before Close.
        /// </summary>
        public DtmOperation Operation = DtmOperation.None;
        /// <summary>
        /// Kept in step with selectDrawCB: the combo handler sets it from the item text and
        /// SetDrawType sets both.
        /// </summary>
        public DrawType drawType;
        /// <summary>
        /// Filled by the outer-boundary button and shown in outerBoundaryLB; TIN passes it to
        /// DtmManager.InnerBoundaryList.
        /// </summary>
        public List<List<Point2d>> InnerPolylinesList;
        /// <summary>
        /// Filled by the inner-boundary button and shown in innerBoundaryLB; TIN passes it to
        /// DtmManager.OuterBoundaryList.
        /// </summary>
        public List<List<Point2d>> OuterPolylinesList;
        public List<Point3d> PointsList;
        public List<LineInfo3D> BreaklinesList;
        /// <summary>
        /// Holds three edges for each selected face; TIN joins it with BreaklinesList into a single
        /// breakline list.
        /// </summary>
        public List<LineInfo3D> BreaklinesFromFacesList;
        public string FilePath = "";
        /// <summary>
        /// Vertex count of the active model, set by RefreshDtmList and by the model combo; zero
        /// blocks flip, draw, drape, options, slope, intersection, mass and labelling.
        /// </summary>
        private int selectedDtmNumOfVertices =0;

        /// <summary>
        /// Same order as the items in selectDtmCB, so a combo index is also an index into this list
        /// and into SelectActiveDtm.
        /// </summary>
        private List<DtmObjectInfo> dtmInfoList;
        /// <summary>
        /// Name of the second model chosen in the intersection, mass or middle-height dialogs.
        /// </summary>
        public string SecondDtm;

        public DtmNewDialog()
        {
            InitializeComponent();
            InnerPolylinesList = new List<List<Point2d>>();
            OuterPolylinesList = new List<List<Point2d>>();
            PointsList = new List<Point3d>();
            BreaklinesList = new List<LineInfo3D>();
            BreaklinesFromFacesList = new List<LineInfo3D>();
            
            // Index 3 is "Vielflächennetz"; setting it raises SelectedIndexChanged, which also
            // enables the options button.
            selectDrawCB.SelectedIndex = 3;
            drawType = DrawType.PolyFaceMesh;
            // Fills the model combo and the vertex label from DtmManager before the form is shown.
            RefreshDtmList();
            
        }

        private void selectPointsBtn_Click(object sender, EventArgs e)
        {
            
            
            // Each click replaces PointsList rather than adding to it.
            var result = ObjectSelector.SelectMultipleEntities();
            PointsList = new List<Point3d>();
            Debug.WriteLine("Prosao");

            //Gettings points from selection set
            var ids = result.GetObjectIds();
            using (var t = Helper.database.TransactionManager.StartTransaction())
            {
                foreach (var id in ids)
                {
                    var ent = t.GetObject(id, OpenMode.ForRead) as Entity;

                    Point3d? position = null;

                    // Point entities give their position, circles their centre, single-line text
                    // its insertion point and MText its location; any other entity type adds
                    // nothing.
                    switch (ent)
                    {

                        case DBPoint dbPoint:
                            position = dbPoint.Position;
                            break;
                        // Nur Bloecke mit korrektem Blocknamen beruecksichtigen
                        case BlockReference blkRef when blkRef.IsValidName():
                            position = blkRef.Position;
                            break;
                            
                        case Circle circle:
                            position = circle.Center;
                            break;
                        case DBText text:
                            position = text.Position;
                            break;
                        case MText mText:
                            position = mText.Location;
                            break;
                    }

                    if (position.HasValue)
                    {
                        PointsList.Add(position.Value);
                    }
                }
                t.Commit();
            }
            
            // Counts collected points, not selected entities, so skipped entities lower the label
            // value.
            definitionPoints = PointsList.Count();
            refreshDefinitions();
        }


        private void selectBreaklinesBtn_Click(object sender, EventArgs eventArg)
        {


            // Selecting again replaces all breaklines taken from lines and polylines;
            // BreaklinesFromFacesList is left alone.
            var result = ObjectSelector.SelectMultipleEntities();
            var breaklines = new List<LineInfo3D>();

            // Counts the line and polyline entities accepted, not the segments they produce; a
            // zero-length line still counts.
            var selectionCount = 0;

            //Gettings breaklines from selection set
            var ids = result.GetObjectIds();
            using (var t = Helper.database.TransactionManager.StartTransaction())
            {
                foreach (var id in ids)
                {
                    var ent = t.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent is Line line)
                    {
                        selectionCount++;
                        var startPoint = line.StartPoint.ToPoint2d_Em();
                        var endPoint = line.EndPoint.ToPoint2d_Em();
                        // Compared in 2D, so a vertical line (same X and Y, different Z) is
                        // dropped as well.
                        if (startPoint == endPoint) // filter lines to self
                        {
                            continue;
                        }
                        breaklines.Add(new LineInfo3D(line.StartPoint, line.EndPoint));
                    }
                    
                    if (ent is Polyline3d poly3d)
                    {

                        selectionCount++;

                        // Simple 3D polylines give one breakline for each pair of neighbouring
                        // vertices; vertices that repeat in 3D are skipped.
                        if (poly3d.PolyType == Poly3dType.SimplePoly)
                        {
                            var vertices = new List<PolylineVertex3d>();
                            foreach (ObjectId vId in poly3d)
                            {
                                var vertex = (PolylineVertex3d) vId.GetObject(OpenMode.ForRead);
                                vertices.Add(vertex);
                            }
                            for (int i = 0; i < vertices.Count - 1; i++)
                            {
                                if (vertices[i].Position == vertices[i+1].Position)
                                { 
                                    // Self-intersecting line
                                } else breaklines.Add(new LineInfo3D(vertices[i].Position, vertices[i + 1].Position));
                            }
                        }
                        else
                        {
                            // Fitted 3D polylines are sampled every 0.5 drawing units along their
                            // length and the last sample is clamped to the end. For a length of
                            // 1.2 the distances are 0, 0.5, 1.0 and 1.2, giving three breaklines;
                            // a length of zero yields one sample and none.
                            var interval = 0.5;
                            var parameter = 0.0;
                            List<Point3d> pointsList = new List<Point3d>();
                            while (true)
                            {
                                pointsList.Add(poly3d.GetPointAtDist(parameter));
                                // The exact comparison ends the loop because the branch below sets
                                // parameter to exactly Length.
                                if (parameter == poly3d.Length)
                                {
                                    break;
                                }
                                if ((parameter + interval) > poly3d.Length)
                                {
                                    parameter = poly3d.Length;
                                }
                                else
                                {
                                    parameter += interval;
                                }
                            }
                            for (int i = 0; i < pointsList.Count - 1; i++)
                            {
                                if (pointsList[i] == pointsList[i + 1])
                                { 
                                    // Self-intersecting line
                                } else breaklines.Add(new LineInfo3D(pointsList[i], pointsList[i + 1]));
                            }
                        }
                    }

                    if (ent is Polyline poly)
                    {
                        selectionCount++;

                        // An open polyline with n vertices has n − 1 segments; a closed one also
                        // has the segment from the last vertex back to the first, so 4 vertices
                        // give 3 or 4 segments.
                        var verticesNumber = poly.NumberOfVertices;
                        if (!poly.Closed) verticesNumber -= 1;

                        for (int i = 0; i < verticesNumber; i++)
                        {
                            // Segment types other than line and arc add nothing.
                            if (poly.GetSegmentType(i) == SegmentType.Line)
                            {
                                var lineSegment = poly.GetLineSegmentAt(i);
                                if (lineSegment.StartPoint.ToPoint2d_Em() == lineSegment.EndPoint.ToPoint2d_Em())
                                {
                                    continue;
                                }

                                breaklines.Add(new LineInfo3D(lineSegment.StartPoint, lineSegment.EndPoint));
                            }
                            else if (poly.GetSegmentType(i) == SegmentType.Arc)
                            {
                                // An arc segment is stored as its straight chord from start point
                                // to end point, so arc shape between the ends does not reach the
                                // model.
                                var arcSegment = poly.GetArcSegmentAt(i);
                                // As with lines, segments whose ends match in 2D are skipped.
                                if (arcSegment.StartPoint.ToPoint2d_Em() == arcSegment.EndPoint.ToPoint2d_Em())
                                {
                                    continue;
                                }

                                breaklines.Add(new LineInfo3D(arcSegment.StartPoint, arcSegment.EndPoint));
                            }
                        }
                    }
                }
            }

            BreaklinesList = breaklines;
            // The label shows entities, while BreaklinesList may hold many more segments.
            definitionBreaklines = selectionCount;
            refreshDefinitions();
        }

        private void selectFacesBtn_Click(object sender, EventArgs e)
        {
            var result = ObjectSelector.SelectMultipleEntities();

            //Gettings Faces for PolyFaceMesh
            BreaklinesFromFacesList = new List<LineInfo3D>();

            var selectionCount = 0;


            using (var t = Helper.database.TransactionManager.StartTransaction())
            {
                foreach (SelectedObject selObj in result)
                {
                    if (t.GetObject(selObj.ObjectId, OpenMode.ForRead) is Face face)
                    {
                        selectionCount++;
                        // Only vertices 0, 1 and 2 are used, so a four-cornered face adds just the
                        // triangle 0-1-2 as three closed edges.
                        BreaklinesFromFacesList.Add(new LineInfo3D(face.GetVertexAt(0), face.GetVertexAt(1)));
                        BreaklinesFromFacesList.Add(new LineInfo3D(face.GetVertexAt(1), face.GetVertexAt(2)));
                        BreaklinesFromFacesList.Add(new LineInfo3D(face.GetVertexAt(2), face.GetVertexAt(0)));
                    }
                }
            }
            // One count for each face entity; the list holds three times as many lines.
            definitionFacesBreaklines = selectionCount;
            refreshDefinitions();
        }

        private void outerBoundaryBtn_Click(object sender, EventArgs e)
        {
            var result = ObjectSelector.SelectMultipleEntities();
            // The outer-boundary button fills InnerPolylinesList; each selected polyline of any
            // supported kind becomes a list of 2D vertices and other entities are ignored.
            InnerPolylinesList = new List<List<Point2d>>();
            
            foreach (SelectedObject selObj in result)
            {
                if (PolylineReader.IsAnyPolyline(selObj.ObjectId))
                {
                    var polylinePoints = PolylineReader.ReadAnyPolylinePoints2d(selObj.ObjectId);
                    InnerPolylinesList.Add(polylinePoints);
                }
            }
            // The count goes to outerBoundaryLB, matching refreshDefinitions.
            outerBoundaryLB.Text = InnerPolylinesList.Count.ToString();
        }

        private void innerBoundaryBtn_Click(object sender, EventArgs e)
        {
            var result = ObjectSelector.SelectMultipleEntities();
            // The inner-boundary button fills OuterPolylinesList in the same way, replacing any
            // earlier selection.
            OuterPolylinesList = new List<List<Point2d>>();
            
            foreach (SelectedObject selObj in result)
            {
                if (PolylineReader.IsAnyPolyline(selObj.ObjectId))
                {
                    var polylinePoints = PolylineReader.ReadAnyPolylinePoints2d(selObj.ObjectId);
                    OuterPolylinesList.Add(polylinePoints);
                }
            }
            innerBoundaryLB.Text = OuterPolylinesList.Count.ToString();
        }

        private void importXmlBtn_Click(object sender, EventArgs e)
        {
            var fileDiag = new OpenFileDialog();
            fileDiag.Filter = "XML format files (*.xml)|*.xml";
            fileDiag.RestoreDirectory = true;

            if (fileDiag.ShowDialog() == DialogResult.OK)
            {
                // The import runs after the form closes, driven by FilePath and Operation;
                // cancelling the file dialog leaves the form open.
                FilePath = fileDiag.FileName;
                Operation = DtmOperation.ImportXml;
                Close();
                
            }
        }

        private void exportXmlBtn_Click(object sender, EventArgs e)
        {
            var fileDiag = new SaveFileDialog();
            fileDiag.Filter = "XML format files (*.xml)|*.xml";
            fileDiag.RestoreDirectory = true;

            if (fileDiag.ShowDialog() == DialogResult.OK)
            {
                // As with import, only a confirmed file dialog sets the path and closes the form.
                FilePath = fileDiag.FileName;

                Operation = DtmOperation.ExportXml;
                Close();
                
            }
        }


        private void triangulateBtn_Click(object sender, EventArgs e)
        {
            // The warning appears only when there are fewer than three points and no breaklines of
            // either kind, so two points plus one breakline go ahead.
            if (PointsList.Count < 3 && BreaklinesList.Count == 0 && BreaklinesFromFacesList.Count == 0)
            {
                MessageBox.Show("Bitte mehr Elemente wählen!");
            }
            else
            {
                DtmManager.Instance.DrawTypeValue = drawType;
                // ToList hands DtmManager new lists, so a later reset in refreshDefinitions clears
                // only the form's lists, not the manager's.
                DtmManager.Instance.InnerBoundaryList = InnerPolylinesList.ToList();
                DtmManager.Instance.OuterBoundaryList = OuterPolylinesList.ToList();
                DtmManager.Instance.SelectedPointsList = PointsList.ToList();
                DtmManager.Instance.SelectedBreaklinesList = BreaklinesList.Concat(BreaklinesFromFacesList).ToList();
                // The triangulation runs on a pool thread, but Wait blocks the UI thread until it
                // ends, so the form does not respond meanwhile.
                var task = Task.Factory.StartNew(() =>
                {
                    DtmManager.Instance.DelaunayTriangulation();
                });
                task.Wait();
                // Rebuilding the list takes the new vertex count, which unlocks the actions gated
                // by selectedDtmNumOfVertices.
                RefreshDtmList();
                
            }
         
        }

        private void flipBtn_Click(object sender, EventArgs e)
        {
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else
            {
                Operation = DtmOperation.FlipEdge;
                Close();
            }
        }

        private void drawBtn_Click(object sender, EventArgs e)
        {
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else
            {
                // A MaxSideLength of zero means no side-length filter; a non-zero value is checked
                // before drawing faces or meshes.
                if (drawType == DrawType.PolyFaceMesh || drawType == DrawType.Faces)
                {
                    if (DrawOptions.MaxSideLength != 0)
                    {
                        if (!DrawOptions.IsFilterValid(DrawOptions.MaxSideLength))
                        {
                            MessageBox.Show("Maximale Seitenlänge ist zu kurz, " +
                                 "Erstellen des DGMs nicht möglich!");
                            return;
                        }
                    }
                }
                // Draws straight away with the form still open, using the current draw type.
                DtmManager.Instance.DrawTypeValue = drawType;
                DtmManager.Instance.Draw();
            }
        }

        private void drapeBtn_Click(object sender, EventArgs e)
        {
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else
            {
                Operation = DtmOperation.Drape;
                Close();
            }
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            // Closing with None tells the caller nothing more is requested.
            Operation = DtmOperation.None;
            Close();
        }

       

        private void selectDrawCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Matching is by item text, so the strings must stay the same as the items set in
            // InitializeComponent.
            var cb = sender as ComboBox;
            switch (cb.Text)
            {
                case "Keine":
                    drawType = DrawType.None;
                    drawOptionsBtn.Enabled = false;
                    break;
                case "Linien":
                    drawType = DrawType.Lines;
                    drawOptionsBtn.Enabled = false;
                    break;
                case "3D-Flächen":
                    drawType = DrawType.Faces;
                    drawOptionsBtn.Enabled = true;
                    break;
                case "Vielflächennetz":
                    drawType = DrawType.PolyFaceMesh;
                    drawOptionsBtn.Enabled = true;
                    break;
                case "SubD Mesh":
                    drawType = DrawType.SubDMesh;
                    drawOptionsBtn.Enabled = false;
                    break;
                case "Umring":
                    drawType = DrawType.ConvexHull;
                    drawOptionsBtn.Enabled = false;
                    break;
                case "Vierecksnetz/Grid":
                    drawType = DrawType.Grid;
                    drawOptionsBtn.Enabled = true;
                    break;
                case "Höhenschichten":
                    drawType = DrawType.Isolines;
                    drawOptionsBtn.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Item indexes follow the order in which the combo items were added; setting SelectedIndex
        /// also raises the combo handler, which sets drawType again and sets whether the options
        /// button is enabled.
        /// </summary>
        public void SetDrawType(DrawType dType)
        {
            drawType = dType;
            switch (dType)
            {
                case DrawType.None:
                    selectDrawCB.SelectedIndex = 0;
                    break;
                case DrawType.Lines:
                    selectDrawCB.SelectedIndex = 1;
                    break;
                case DrawType.Faces:
                    selectDrawCB.SelectedIndex = 2;
                    break;
                case DrawType.PolyFaceMesh:
                    selectDrawCB.SelectedIndex = 3;
                    break;
                case DrawType.SubDMesh:
                    selectDrawCB.SelectedIndex = 4;
                    break;
                case DrawType.ConvexHull:
                    selectDrawCB.SelectedIndex = 5;
                    break;
                case DrawType.Grid:
                    selectDrawCB.SelectedIndex = 6;
                    break;
                case DrawType.Isolines:
                    selectDrawCB.SelectedIndex = 7;
                    break;
            }
        }

        private void drawOptionsBtn_Click(object sender, EventArgs e)
        {
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else
            {
                // The three checks are separate ifs, but drawType matches at most one, so at most
                // one options dialog opens.
                if (drawType == DrawType.Grid)
                {
                    var grid = new GridOptions();
                    grid.ShowDialog();
                }

                if (drawType == DrawType.Isolines)
                {
                    var isolines = new IsolinesOptions();
                    isolines.ShowDialog();
                }
                if (drawType == DrawType.PolyFaceMesh || drawType == DrawType.Faces)
                {
                    var options = new DrawOptions();
                    options.ShowDialog();
                }
            }
        }

        private void createDtmBtn_Click(object sender, EventArgs e)
        {
            // A name is needed, and the check below rejects one equal to an existing model name;
            // the comparison is exact and case-sensitive.
            if (dtmNameTB.Text == "")
            {
                MessageBox.Show("Bitte Namen für Horizont eingeben!");
            }
            else
            {
                foreach (var info in dtmInfoList)
                {
                    if (dtmNameTB.Text == info.Name)
                    {
                        MessageBox.Show("Ein Horizont mit diesem Namen existiert bereits!");
                        return;
                    }
                }

                var dtm = new DtmObject();
                dtm.Name = dtmNameTB.Text;

                // Adding a model clears the definitions picked so far, then rebuilds the combo so
                // it includes the new name.
                DtmManager.Instance.AddDtm(dtm);
                refreshDefinitions(true);
                RefreshDtmList();
                dtmNameTB.Text = "";
                
            }
        }

        private int definitionPoints = 0;
        private int definitionBreaklines = 0;
        private int definitionFacesBreaklines = 0;

        /// <summary>
        /// With reset set, all selection lists are emptied in place and the counters zeroed;
        /// without it only the labels are redrawn from the counters and list sizes.
        /// </summary>
        private void refreshDefinitions(bool reset = false)
        {
            if (reset)
            {
                PointsList.Clear();
                BreaklinesList.Clear();
                BreaklinesFromFacesList.Clear();
                InnerPolylinesList?.Clear();
                OuterPolylinesList?.Clear();
                definitionPoints = 0;
                definitionBreaklines = 0;
                definitionFacesBreaklines = 0;
            }

            pointsSelectedLB.Text = definitionPoints.ToString();
            breaklinesSelectedLB.Text = definitionBreaklines.ToString();
            facesSelectedLB.Text = definitionFacesBreaklines.ToString();
            // The null checks cover lists that are null; the outer label shows InnerPolylinesList
            // and the inner label shows OuterPolylinesList, as in the boundary handlers.
            outerBoundaryLB.Text = InnerPolylinesList?.Count.ToString() ?? "0";
            innerBoundaryLB.Text = OuterPolylinesList?.Count.ToString() ?? "0";
        }

        private void renameBtn_Click(object sender, EventArgs e)
        {
            if (dtmNameTB.Text == "")
            {
                MessageBox.Show("Bitte Namen für Horizont eingeben!");
            }
            else
            {
                if (DtmManager.Instance.ActiveDtm == null)
                {
                    MessageBox.Show("Kein aktuelles DGM!");
                }
                else
                {
                    // The active model's own name is in the list too, so renaming a model to its
                    // current name is rejected.
                    foreach (var info in dtmInfoList)
                    {
                        if (dtmNameTB.Text == info.Name)
                        {
                            MessageBox.Show("Ein Horizont mit diesem Namen existiert bereits!");
                            return;
                        }
                    }

                    DtmManager.Instance.RenameActiveDtm(dtmNameTB.Text);
                    RefreshDtmList(); 
                    dtmNameTB.Text = "";
                }
            }
        }

        private void deleteBtn_Click(object sender, EventArgs e)
        {
            if (DtmManager.Instance.ActiveDtm == null) 
            {
                MessageBox.Show("Kein aktuelles DGM!");
            }
            else
            {
                // The active model is removed, then the definitions are cleared and the combo
                // rebuilt from what DtmManager still holds.
                DtmManager.Instance.DeleteActiveDtm();
                refreshDefinitions(true);
                RefreshDtmList();
                
            }
        }

        private void selectDtmCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            // The combo index picks the model in DtmManager and the entry in dtmInfoList, which
            // relies on both keeping the same order.
            DtmManager.Instance.SelectActiveDtm(cb.SelectedIndex);
            dtmNumOfPointsLB.Text = "Elemente: " + dtmInfoList[cb.SelectedIndex].NumberOfVertices;

            selectedDtmNumOfVertices = dtmInfoList[cb.SelectedIndex].NumberOfVertices;
            // Switching models discards the points, breaklines and boundaries picked for the model
            // shown before.
            refreshDefinitions(true);
        }

        private void RefreshDtmList()
        {
            // Vertex state is reset first so an empty list leaves every model action blocked.
            dtmInfoList = DtmManager.Instance.GetDtmListInfo();
            selectDtmCB.Items.Clear();
            selectedDtmNumOfVertices = 0;
            dtmNumOfPointsLB.Text = "Elemente: 0";

            if (dtmInfoList.Count > 0)
            {
                foreach (var info in dtmInfoList)
                {
                    selectDtmCB.Items.Add(info.Name);

                    // When the list is not empty, ActiveDtm is expected to exist, since its Name
                    // is read for every entry.
                    if (info.Name == DtmManager.Instance.ActiveDtm.Name)
                    {
                        dtmNumOfPointsLB.Text = "Elemente: " + info.NumberOfVertices;
                        selectedDtmNumOfVertices = info.NumberOfVertices;
                    }

                }
                // On a drop-down list, setting Text selects the item with that exact text, which
                // raises SelectedIndexChanged and so also resets the definitions.
                selectDtmCB.Text = DtmManager.Instance.ActiveDtm.Name;
            }
        }

        private void slopeBtn_Click(object sender, EventArgs e)
        {
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else
            {
                var dialog = new SlopeDialog();
                dialog.ShowDialog();

                // A zero Operation from the slope dialog returns with this form still open.
                if (dialog.Operation == 0)
                {
                    return;
                }

                Operation = DtmOperation.CreateSlope;
                Close();
            }

        }

        private void intersectTerrainBtn_Click(object sender, EventArgs e)
        {
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else if (dtmInfoList.Count < 2)
            {
                MessageBox.Show("Diese Funktion erwartet einen 2. Horizont!");
            }
            else
            {
               
                var dialog = new IntersectionDialog(DtmManager.Instance.ActiveDtm.Name);
                dialog.ShowDialog();
                if (dialog.Operation == 0)
                {
                    return;
                }

                // The other model's name goes in SecondDtm for the caller of the form.
                SecondDtm = dialog.SelectedDtm;
                Operation = DtmOperation.DtmIntersection;
                Close();
                
            }
            
        }

        private void massCalculationBtn_Click(object sender, EventArgs e)
        {
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else
            {
                var dialog = new MassDialog(DtmManager.Instance.ActiveDtm.Name);
                dialog.ShowDialog();

                if (dialog.Operation == 0)
                {
                    return;
                }
                SecondDtm = dialog.SelectedDtm;
                // The mass settings are stored in static MassCalculation members before the form
                // closes, not passed through this form.
                MassCalculation.FilePath = dialog.FilePath;
                MassCalculation.ReportFile = dialog.ReportFile;
                MassCalculation.DTMParams = dialog.CreateParams;


                // SingleDtm chooses the readable export of one model instead of the mass
                // calculation between two.
                if (!dialog.SingleDtm)
                {
                    Operation = DtmOperation.CalculateMass;
                    Close();
                }
                else
                {
                    Operation = DtmOperation.ExportReadable;
                    Close();
                }

            }
        }

        private void importRebBtn_Click(object sender, EventArgs e)
        {
            var fileDiag = new OpenFileDialog();
            // No filter is set, so any file can be chosen for REB import.
            fileDiag.RestoreDirectory = true;

            if (fileDiag.ShowDialog() == DialogResult.OK)
            {
                FilePath = fileDiag.FileName;
            
                Operation = DtmOperation.ImportReb;
                Close();

            }
        }

        private void exportRebBtn_Click(object sender, EventArgs e)
        {
            // With no subscriber the null-conditional gives null, which falls back to false, so
            // the export stops before any file dialog. With several subscribers only the last
            // one's result counts.
            bool accepted = RebFileToBeSelected?.Invoke() ?? false;
            if (!accepted) return;

            var fileDiag = new SaveFileDialog();
            fileDiag.Filter = "REB format files (*.reb)|*.reb";
            fileDiag.RestoreDirectory = true;

            if (fileDiag.ShowDialog() == DialogResult.OK)
            {
                FilePath = fileDiag.FileName;
                Operation = DtmOperation.ExportReb;
                Close();

            }
        }

        private void markBtn_Click(object sender, EventArgs e)
        {
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else
            {
                var dialog = new MarkDialog(DtmManager.Instance.ActiveDtm.Name);
                dialog.ShowDialog();

                // Each label choice maps to one operation; the default case, which includes a
                // dialog closed without a choice, returns and keeps this form open.
                switch (dialog.Operation)
                {
                    case MarkDialogOperation.PointNumbering:
                        Operation = DtmOperation.PointNumbering;
                        break;
                    case MarkDialogOperation.FaceNumbering:
                        Operation = DtmOperation.FaceNumbering;
                        break;
                    case MarkDialogOperation.MarkPoint:
                        Operation = DtmOperation.MarkIsolinePoint;
                        break;
                    case MarkDialogOperation.MarkLine:
                        Operation = DtmOperation.MarkLine;
                        break;
                    case MarkDialogOperation.TriangleSideLength:
                        Operation = DtmOperation.TriangleSideLengthMark;
                        break;
                    case MarkDialogOperation.TriangleArea:
                        Operation = DtmOperation.TriangleAreaMark;
                        break;
                    case MarkDialogOperation.TriangleSlopeText:
                        Operation = DtmOperation.TriangleSlopeMarkText;
                        break;
                    case MarkDialogOperation.TriangleSlopeColor:
                        Operation = DtmOperation.TriangleSlopeMarkColor;
                        break;
                    
                    case MarkDialogOperation.TriangleMiddleHeight:
                        // Only the middle-height label needs a second model, taken from the mark
                        // dialog.
                        SecondDtm = dialog.TriangleMiddleHeightSecondDtm;
                        Operation = DtmOperation.TriangleMiddleHeightMark;
                        break;
                    default:
                        return;
               }
               
               Close();
              
            }
        }

        private void buttonExportAscii_Click(object sender, EventArgs e)
        {
            // Unlike the other exports, ASCII export runs its own modal dialog and leaves this
            // form open with Operation unchanged.
            var dtm = DtmManager.Instance.ActiveDtm;
            if(dtm == null)
            {
                MessageBox.Show("Kein aktuelles DGM!");
                return;
            }

            var dlg = new global::DTM.DTM.AsciiExportDialog(dtm);
            dlg.ShowDialog();
        }
    }
}
