/*
 * Builds a triangulated terrain model inside AutoCAD, holds it, and runs the commands that work on
 * it. DelaunayTriangulation chains PrepareInput, Triangulate, Boundary and CreateGrid. Each step
 * reads what the one before it left in _input, Vertices, Triangles and EdgesArray. The memento
 * methods refill the same state from saved or imported data, rebuild the edges and the search
 * grid, and swap in a fresh drawer. Marking, draping and comparison commands then read Vertices
 * and Triangles and draw their results on layers whose names end with the model's Name.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using DTM.Draw;
using DTM.Save;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using TriangleNet.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Helper = Utility.Helper;
using LineInfo = Alvolor.LineInfo;
using CircleInfo = Alvolor.CircleInfo;
using System.Threading.Tasks;
using Utility;
using System.Collections.Concurrent;

using TriangleNet;
using System.Collections;
using Mesh = TriangleNet.Mesh;
using Math = System.Math;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;

namespace DTM
{
    /// <summary>
    /// Vertex keys double as indices. After Boundary they run 0..n-1 in enumeration order.
    /// CreateGrid reads key 0, and the PolyFaceMesh and SubDMesh drawers number faces by position
    /// in Vertices, so both rely on that numbering.
    /// </summary>
    public class DtmObject
    {
        public string Name { get; set; }
        /// <summary>
        /// Triangle key to triangle. Each triangle holds its vertex keys (P0..P2) and its own
        /// copies of their coordinates (Point0..Point2). Point3d is a struct, so later changes to
        /// Vertices do not reach these copies; Triangulate is what fills them.
        /// </summary>
        public Dictionary<int, TriangleDtm> Triangles { get; set; }
        public Dictionary<int, Point3d> Vertices { get; set; } //pointNumber : point3d
        /// <summary>
        /// Holds each mesh side with its two coordinates and vertex keys. Triangulate, Boundary and
        /// the memento loaders rebuild it, and draping scans it for plan crossings.
        /// </summary>
        public EdgeDtm[] EdgesArray { get; set; }

        /// <summary>
        /// Raw input for PrepareInput. It works on rounded, deduplicated copies, so these lists
        /// keep what the user selected.
        /// </summary>
        public List<Point3d> SelectedPointsList = new List<Point3d>();
        public List<LineInfo3D> SelectedBreaklinesList = new List<LineInfo3D>();

        private global::DTM.Draw.DrawDtm _drawDtm = new global::DTM.Draw.DrawDtm();
        private TerrainIntersection _terrainIntersectio = new TerrainIntersection();

        /// <summary>
        /// Read by Boundary only. A polygon in OuterBoundaryList removes the points and triangles
        /// inside it. A polygon in InnerBoundaryList removes those outside it. Points on a
        /// polygon's border, or within 0.000001 of it, stay.
        /// </summary>
        public List<List<Point2d>> InnerBoundaryList = new List<List<Point2d>>();
        public List<List<Point2d>> OuterBoundaryList = new List<List<Point2d>>();

        /// <summary>
        /// TriangleNet input built by PrepareInput or SetMementoXml. Its point indices are the
        /// order points were added in, and segment indices refer to that order.
        /// </summary>
        InputGeometry _input;
        Mesh _mesh;

        /// <summary>
        /// Draw type used when a new drawer is created; SetMemento replaces it with the saved
        /// value.
        /// </summary>
        public DrawType _drawType = DrawType.PolyFaceMesh;      //default

        //for find point in triangle:
        public List<int>[,] TriangleGrid { get; set; }
        /// <summary>
        /// Vertex bounds padded by 1 on every side, set by CreateGrid. TriangleGrid's first index
        /// counts GridCellSize-wide cells along X from xMin, its second along Y from yMin. Each
        /// cell lists the keys of the triangles whose plan bounding box touches it.
        /// </summary>
        public double xMin, xMax, yMin, yMax;
        public double GridCellSize = 30;
        /// <summary>
        /// Longest 3D breakline edge measured by PrepareInput. It is carried through GetMemento and
        /// SetMemento and is left as it was when no breaklines are given.
        /// </summary>
        public double MaxBreaklineLength;

        /// <summary>
        /// These text settings are static, so every DtmObject draws its numbers and markings with
        /// the same sizes, offsets, affixes and decimals.
        /// </summary>
        public static double PointNumberingTextSize = 1;
        public static double FaceNumberingTextSize = 1;
        public static string TriangleMarkingPrefix = "";
        public static string TriangleMarkingSufix = "";
        public static double TriangleMarkingTextSize = 1;
        public static int TriangleMarkingDecimalNumber = 3;

        public static double FaceNumberingOffsetX = 0;
        public static double FaceNumberingOffsetY = 0;
        public static double TriangleOffsetX = 0;
        public static double TriangleOffsetY = 0;
        public static bool IsTriangleMarking3D = true;


        /// <summary>
        /// The order matters. Triangulate needs the _input that PrepareInput builds, Boundary needs
        /// the corner coordinates Triangulate sets, and CreateGrid needs the 0-based vertex keys
        /// and the trimmed triangle set that Boundary leaves.
        /// </summary>
        public void DelaunayTriangulation()
        {
            PrepareInput();
            Triangulate();
            Boundary();
            CreateGrid();
        }

        /// <summary>
        /// Repeats pick-and-flip until the selector reports the stop id. Each pick passes its plan
        /// position and the picked entity id to the drawer, which does the flip on this model.
        /// </summary>
        public void FlipEdge()
        {
            while (true)
            {
                long _objectId = 0;
                Point3d pt1 = ObjectSelector.SelectEntity(ref _objectId);
                // The loop ends only when SelectEntity sets the id to -99; any other id is treated
                // as a pick.
                if (_objectId == -99)
                    break;

                // The picked point is reduced to plan (X,Y) before it is handed on, so its Z plays
                // no part in the flip.
                _drawDtm.FlipEdge(this, Helper.ToPoint2d_Em(pt1), _objectId);
            }
        }

        /// <summary>
        /// Picks the slope kind from the static SlopeDialog.IsOpen flag at call time: open-line
        /// slopes while it is set, closed-line slopes otherwise. Both are built from this model.
        /// </summary>
        public void CreateSlope()
        {
            if (SlopeDialog.IsOpen)
            {
                OpenLineSlope slope = new OpenLineSlope();
                slope.CreateSlope(this);
            }
            else
            {
                ClosedLineSlope slope = new ClosedLineSlope();
                slope.CreateSlope(this);
            }
        }

        public void MarkLine()
        {
            // A single selection; unlike MarkIsolinePoint there is no loop, so one line is marked
            // per call.
            LineInfo line = ObjectSelector.SelectLine();
            _drawDtm.MarkIsoline(line);
        }

        /// <summary>
        /// Same stop rule as FlipEdge: picks are marked one by one until the selector sets the id
        /// to -99.
        /// </summary>
        public void MarkIsolinePoint()
        {
            while (true)
            {
                long _objectId = 0;
                Point3d pt1 = ObjectSelector.SelectEntity(ref _objectId);
                if (_objectId == -99)
                    break;

                _drawDtm.MarkIsoline(Helper.ToPoint2d_Em(pt1), _objectId);
            }
        }

        public void PointNumbering()
        {
            // The label is a running count in the dictionary's enumeration order starting at 1,
            // not the vertex key. After Boundary's renumbering, label n normally matches key n-1.
            int number = 1;
            foreach (var v in Vertices)
            {
                // Text sits 0.2 units up and right of the vertex at the vertex's height, on a
                // layer per model name, sized by the shared static PointNumberingTextSize.
                Helper.DrawText(
                    number.ToString(),
                    new Point3d(
                        v.Value.X + 0.2,
                        v.Value.Y + 0.2,
                        v.Value.Z),
                    Vector2d.XAxis,
                    "123_DGM_InfoTXT_PunktName_" + Name,
                    Color.FromRgb(0xFF, 0x00, 0x00),
                    PointNumberingTextSize
                );

                number++;
            }
        }

        public void FaceNumbering()
        {
            // Numbers triangles 1, 2, 3... in enumeration order of Triangles, not by triangle key.
            int number = 1;
            foreach (var t in Triangles)
            {
                // The anchor is halfway between the midpoint of side 0–1 and corner 2, plus the
                // static offsets. For corners (0,0), (2,0) and (0,2) it is halfway between (1,0)
                // and (0,2), i.e. (0.5,1).
                Helper.DrawText(
                    number.ToString(),
                    Helper.GetLineMidPoint3d(Helper.GetLineMidPoint3d(t.Value.Point0, t.Value.Point1), t.Value.Point2) +
                    new Vector3d(FaceNumberingOffsetX, FaceNumberingOffsetY, 0),
                    Vector2d.XAxis,
                    "123_DGM_InfoTXT_DreiecksName_" + Name,
                    Color.FromRgb(0xFF, 0x00, 0x00),
                    FaceNumberingTextSize
                );

                number++;
            }
        }

        /// <summary>
        /// Labels all three sides of every triangle. A side shared by two triangles is labelled
        /// once from each, on the same layer.
        /// </summary>
        public void TriangleSidesLengthMarking()
        {
            foreach (var t in Triangles)
            {
                double distance;
                // With IsTriangleMarking3D the label is the slope length; otherwise only the plan
                // length counts. For (0,0,0)–(3,4,12) that is 13 versus 5.
                if (IsTriangleMarking3D)
                    distance = Helper.DistanceBetween3dPoints(t.Value.Point0, t.Value.Point1);
                else
                    distance = Helper.ToPoint2d_Em(t.Value.Point0).GetDistanceTo(Helper.ToPoint2d_Em(t.Value.Point1));

                // Rounds half away from zero before fixed-point formatting, so ties go up in size.
                // With 3 decimals, 0.0625 becomes "0.063". The fixed format always shows
                // TriangleMarkingDecimalNumber digits.
                string distanceString = Math.Round(distance, TriangleMarkingDecimalNumber, MidpointRounding.AwayFromZero).ToStringInvariant("F" + TriangleMarkingDecimalNumber);
                // Unit vector in plan from the second corner to the first; it sets the text
                // direction.
                Vector2d distanceVector = (Helper.ToPoint2d_Em(t.Value.Point0) - Helper.ToPoint2d_Em(t.Value.Point1)).GetNormal();

                // Directions whose angle lies strictly between 90° and 270° point leftwards and
                // are reversed, so labels never read upside down. Corners (0,0) then (10,0) give
                // (-1,0) at 180°, which becomes (1,0). At exactly 90° or 270° the direction is
                // kept.
                if(distanceVector.Angle > Helper.DegreeToRad(90) && distanceVector.Angle < Helper.DegreeToRad(270))
                {
                    distanceVector = distanceVector.Negate();
                }

                // The insertion point is pulled back from the side's midpoint along the reading
                // direction by half the digit count times the text size. Prefix and suffix are not
                // counted. "12.345" at size 1 moves 3 units.
                Helper.DrawText(
                    TriangleMarkingPrefix + distanceString + TriangleMarkingSufix,
                    Helper.GetLineMidPoint3d(t.Value.Point0, t.Value.Point1) + new Vector3d(-distanceVector.X, -distanceVector.Y, 0) * (distanceString.Length * TriangleMarkingTextSize / 2),
                    distanceVector,
                    "123_DGM_InfoTXT_DreiecksLaenge_" + Name,
                    Color.FromRgb(0xFF, 0x00, 0x00),
                    TriangleMarkingTextSize
                );

                // Same procedure for side 1–2; the direction again runs from the first-named
                // corner to the second before the flip test.
                double distance2;
                if (IsTriangleMarking3D)
                    distance2 = Helper.DistanceBetween3dPoints(t.Value.Point1, t.Value.Point2);
                else
                    distance2 = Helper.ToPoint2d_Em(t.Value.Point1).GetDistanceTo(Helper.ToPoint2d_Em(t.Value.Point2));

                string distanceString2 = Math.Round(distance2, TriangleMarkingDecimalNumber, MidpointRounding.AwayFromZero).ToStringInvariant("F" + TriangleMarkingDecimalNumber);
                Vector2d distanceVector2 = (Helper.ToPoint2d_Em(t.Value.Point1) - Helper.ToPoint2d_Em(t.Value.Point2)).GetNormal();
                if (distanceVector2.Angle > Helper.DegreeToRad(90) && distanceVector2.Angle < Helper.DegreeToRad(270))
                {
                    distanceVector2 = distanceVector2.Negate();
                }

                Helper.DrawText(
                    TriangleMarkingPrefix + distanceString2 + TriangleMarkingSufix,
                    Helper.GetLineMidPoint3d(t.Value.Point1, t.Value.Point2) + new Vector3d(-distanceVector2.X, -distanceVector2.Y, 0) * (distanceString2.Length * TriangleMarkingTextSize / 2),
                    distanceVector2,
                    "123_DGM_InfoTXT_DreiecksLaenge_" + Name,
                    Color.FromRgb(0xFF, 0x00, 0x00),
                    TriangleMarkingTextSize
                );


                // Same procedure for the closing side 2–0.
                double distance3;
                if (IsTriangleMarking3D)
                    distance3 = Helper.DistanceBetween3dPoints(t.Value.Point2, t.Value.Point0);
                else
                    distance3 = Helper.ToPoint2d_Em(t.Value.Point2).GetDistanceTo(Helper.ToPoint2d_Em(t.Value.Point0));

                string distanceString3 = Math.Round(distance3, TriangleMarkingDecimalNumber, MidpointRounding.AwayFromZero).ToStringInvariant("F" + TriangleMarkingDecimalNumber);
                Vector2d distanceVector3 = (Helper.ToPoint2d_Em(t.Value.Point2) - Helper.ToPoint2d_Em(t.Value.Point0)).GetNormal();
                if (distanceVector3.Angle > Helper.DegreeToRad(90) && distanceVector3.Angle < Helper.DegreeToRad(270))
                {
                    distanceVector3 = distanceVector3.Negate();
                }

                Helper.DrawText(
                    TriangleMarkingPrefix + distanceString3 + TriangleMarkingSufix,
                    Helper.GetLineMidPoint3d(t.Value.Point2, t.Value.Point0) + new Vector3d(-distanceVector3.X, -distanceVector3.Y, 0) * (distanceString3.Length * TriangleMarkingTextSize / 2),
                    distanceVector3,
                    "123_DGM_InfoTXT_DreiecksLaenge_" + Name,
                    Color.FromRgb(0xFF, 0x00, 0x00),
                    TriangleMarkingTextSize
                );
            }
        }

        /// <summary>
        /// Labels each triangle's area at the same anchor as FaceNumbering, but shifted by
        /// TriangleOffsetX/Y instead of the face-numbering offsets.
        /// </summary>
        public void TriangleAreaMarking()
        {
            foreach (var t in Triangles)
            {
                double area;
                // The 3D area is the sloped surface; the 2D area is its plan projection. The 3D
                // value is never smaller.
                if (IsTriangleMarking3D)
                    area = Helper.TriangleAreaByPoints3D(t.Value.Point0, t.Value.Point1, t.Value.Point2);
                else
                    area = Helper.TriangleAreaByPoints2D(Helper.ToPoint2d_Em(t.Value.Point0), Helper.ToPoint2d_Em(t.Value.Point1), Helper.ToPoint2d_Em(t.Value.Point2));

                // Rounded and formatted like the side lengths: half away from zero, fixed
                // decimals.
                string areaString = Math.Round(area, TriangleMarkingDecimalNumber, MidpointRounding.AwayFromZero).ToStringInvariant("F" + TriangleMarkingDecimalNumber);

                Helper.DrawText(
                    TriangleMarkingPrefix + areaString + TriangleMarkingSufix,
                    Helper.GetLineMidPoint3d(Helper.GetLineMidPoint3d(t.Value.Point0, t.Value.Point1), t.Value.Point2) +
                    new Vector3d(TriangleOffsetX, TriangleOffsetY, 0),
                    Vector2d.XAxis,
                    "123_DGM_InfoTXT_DreiecksFlaeche_" + Name,
                    Color.FromRgb(0xFF, 0x00, 0x00),
                    TriangleMarkingTextSize
                );
            }
        }

        /// <summary>
        /// Marks each triangle's slope (its steepest fall, in percent): as a text at the same place
        /// as the area marking, and/or as a solid filled with the colour of the slope's range.
        /// </summary>
        public void TriangleSlopeMarking(bool textMarking, bool colorMarking)
        {
            foreach (var t in Triangles)
            {
                // The cross product of two sides gives the plane's normal; its direction depends
                // on the corner winding, but only magnitudes are used below.
                Vector3d normal = (t.Value.Point1 - t.Value.Point0).CrossProduct(t.Value.Point2 - t.Value.Point0);
                // A vertical triangle has no plan area and no finite slope.
                if (normal.Z == 0)
                    continue;
                // The slope is the tangent of the plane's inclination as a percentage: horizontal
                // normal length over |Z| times 100. For corners (0,0,0), (1,0,0) and (0,1,0.5) the
                // normal is (0,-0.5,1), which gives 50%. Taking |Z| makes the winding irrelevant.
                double slope = Math.Sqrt(normal.X * normal.X + normal.Y * normal.Y) / Math.Abs(normal.Z) * 100;

                if (textMarking)
                {
                    // Text uses the same anchor and offset as TriangleAreaMarking, so with both
                    // markings on, the two texts land on the same spot on different layers.
                    string slopeString = Math.Round(slope, TriangleMarkingDecimalNumber, MidpointRounding.AwayFromZero).ToStringInvariant("F" + TriangleMarkingDecimalNumber);
                    Helper.DrawText(
                        TriangleMarkingPrefix + slopeString + TriangleMarkingSufix,
                        Helper.GetLineMidPoint3d(Helper.GetLineMidPoint3d(t.Value.Point0, t.Value.Point1), t.Value.Point2) +
                        new Vector3d(TriangleOffsetX, TriangleOffsetY, 0),
                        Vector2d.XAxis,
                        "123_DGM_InfoTXT_DreiecksNeigung_" + Name,
                        Color.FromRgb(0xFF, 0x00, 0x00),
                        TriangleMarkingTextSize
                    );
                }
                if (colorMarking)
                {
                    // The current colour source maps the percentage to a range; the triangle is
                    // filled with that range's colour.
                    var range = global::DTM.DTM.Markings.Coloring.ColorSourceManager.Current.GetRange(slope);
                    // The third corner is passed twice, so the four-point solid collapses to a
                    // filled triangle.
                    Helper.DrawSolid(t.Value.Point0, t.Value.Point1, t.Value.Point2, t.Value.Point2,
                        Color.FromColor(range.Color), "123_DGM_InfoTXT_DreiecksNeigungFarbe_" + Name);
                }
            }
        }

        /// <summary>
        /// Marks each triangle with the height difference at its centre (the mean of its corners)
        /// from this model down to the second one; triangles whose centre lies outside the second
        /// model get no mark.
        /// </summary>
        public void TriangleMiddleHeightMark(DtmObject secondDtm)
        {
            foreach (var t in Triangles)
            {
                // The centre is the true centroid (mean of the three corners) in X, Y and Z.
                Point3d middle = new Point3d((t.Value.Point0.X + t.Value.Point1.X + t.Value.Point2.X) / 3,
                                             (t.Value.Point0.Y + t.Value.Point1.Y + t.Value.Point2.Y) / 3,
                                             (t.Value.Point0.Z + t.Value.Point1.Z + t.Value.Point2.Z) / 3);
                // A linear scan over the second model's triangles, taking the first that contains
                // the centre in plan. The method therefore costs roughly triangles × triangles.
                TriangleDtm below = secondDtm.Triangles.Values.FirstOrDefault(s => Helper.PointInTriangle(Helper.ToPoint2d_Em(middle),
                    Helper.ToPoint2d_Em(s.Point0), Helper.ToPoint2d_Em(s.Point1), Helper.ToPoint2d_Em(s.Point2)));
                if (below == null)
                    continue;
                // A vertical line through the centre cut with the plane of the triangle below
                // gives the second surface's height there. A vertical triangle gives no hit and is
                // skipped.
                Point3d[] hit = new Line3d(middle, Vector3d.ZAxis).IntersectWith(new Plane(below.Point0, below.Point1, below.Point2));
                if (hit == null || hit.Length == 0)
                    continue;

                // Positive when this model lies above the second at that spot, negative when
                // below. For example, 105.2 − 103.0 gives "2.200".
                string heightString = Math.Round(middle.Z - hit[0].Z, TriangleMarkingDecimalNumber, MidpointRounding.AwayFromZero).ToStringInvariant("F" + TriangleMarkingDecimalNumber);
                // The label's layer name carries both model names, so comparisons between
                // different pairs stay apart.
                Helper.DrawText(
                    TriangleMarkingPrefix + heightString + TriangleMarkingSufix,
                    middle + new Vector3d(TriangleOffsetX, TriangleOffsetY, 0),
                    Vector2d.XAxis,
                    "123_DGM_InfoTXT_MittlereHoehe_" + Name + "_" + secondDtm.Name,
                    Color.FromRgb(0xFF, 0x00, 0x00),
                    TriangleMarkingTextSize
                );
            }
        }

        public void DtmIntersection(DtmObject secondDtm)
        {
            _terrainIntersectio.CreateIntersection(this, secondDtm);
        }

        public void CalculateMass(DtmObject secondDtm)
        {
            MassCalculation massCalculation = new MassCalculation();
            massCalculation.CreateIntersection(this, secondDtm);
        }

        public void ExportReadable()
        {
            MassCalculation massCalculation = new MassCalculation();
            massCalculation.CreateSignleDtmReports(this);
        }

        /// <summary>
        /// The memento takes the same dictionary and array instances, not copies. Changes to this
        /// model's collections after this call show up in the memento as well.
        /// </summary>
        public MementoDtmObject GetMemento()
        {
            MementoDtmObject memento = new MementoDtmObject();

            memento.DrawTypeValue = _drawDtm.DrawTypeValue;

            memento.Triangles = Triangles;
            memento.Vertices = Vertices;
            memento.EdgesArray = EdgesArray;
            memento.MeshObject = _mesh;

            memento.Name = Name;
            memento.MaxBreaklineLength = MaxBreaklineLength;

            // Called last, so the drawer adds its own data to a memento that already holds the
            // model data.
            _drawDtm.GetMemento(memento);         //saves drawType and entity id`s

            return memento;
        }

        /// <summary>
        /// Takes the collections over as they are. The grid and the drawer are only rebuilt when
        /// there are vertices, because CreateGrid reads vertex key 0.
        /// </summary>
        public void SetMemento(MementoDtmObject memento)
        {
            Triangles = memento.Triangles;
            Vertices = memento.Vertices;
            EdgesArray = memento.EdgesArray;
            Name = memento.Name;
            MaxBreaklineLength = memento.MaxBreaklineLength;

            if (Vertices.Count == 0)
            { }
            else
            {
                CreateGrid();
                _drawType = memento.DrawTypeValue;
                // A fresh drawer is built for the restored draw type and is then given the saved
                // entity ids, so it works on the entities already in the drawing.
                _drawDtm = new DrawDtm(_drawType, this);
                _drawDtm.SetMemento(memento);         //set entity id`s     
            }
        }

        /// <summary>
        /// Loads triangles and vertices from XML data, then derives everything else from them:
        /// edges, a new TriangleNet mesh, the grid and a PolyFaceMesh drawer. It ends by moving the
        /// view to the data.
        /// </summary>
        public void SetMementoXml(MementoXmlData mementoData)
        {
            Triangles = mementoData.Triangles;
            Vertices = mementoData.Vertices;
            Name = mementoData.Name;

            ConcurrentDictionary<string, EdgeDtm> edgesDictionary = new ConcurrentDictionary<string, EdgeDtm>();

            // Each triangle offers its three sides. A side is skipped when it is already stored
            // under either direction's key (Key01 or Key10, and so on). The sides are processed in
            // parallel, so the dictionary must be the concurrent kind.
            Parallel.ForEach(Triangles, pair =>
            {
                TriangleDtm t = pair.Value;

                if (!edgesDictionary.ContainsKey(t.Key01) && !edgesDictionary.ContainsKey(t.Key10))
                {
                    EdgeDtm ed01 = new EdgeDtm(t.Point0, t.Point1, t.P0, t.P1);
                    edgesDictionary[t.Key01] = ed01;
                }
                if (!edgesDictionary.ContainsKey(t.Key12) && !edgesDictionary.ContainsKey(t.Key21))
                {
                    EdgeDtm ed12 = new EdgeDtm(t.Point1, t.Point2, t.P1, t.P2);
                    edgesDictionary[t.Key12] = ed12;
                }
                if (!edgesDictionary.ContainsKey(t.Key20) && !edgesDictionary.ContainsKey(t.Key02))
                {
                    EdgeDtm ed20 = new EdgeDtm(t.Point2, t.Point0, t.P2, t.P0);
                    edgesDictionary[t.Key20] = ed20;
                }
            });

            EdgesArray = edgesDictionary.Values.ToArray();

            // Points are added in Vertices' enumeration order, while segments name vertex keys.
            // This only lines up when the keys are 0..n-1 in that same order.
            _input = new InputGeometry(Vertices.Count);

            foreach (var v in Vertices)
            {
                _input.AddPoint(v.Value.X, v.Value.Y, v.Value.Z);
            }

            foreach (var e in EdgesArray)
            {
                _input.AddSegment(e.P1, e.P2);
            }

            // Re-triangulates with every loaded edge as a forced segment, so the new mesh keeps
            // the loaded triangles' sides; Convex makes it cover the convex hull.
            _mesh = new Mesh();
            _mesh.Behavior.Convex = true;
            _mesh.Triangulate(_input);

            CreateGrid();

            _drawType = DrawType.PolyFaceMesh;
            _drawDtm = new DrawDtm(_drawType, this);

            // Centres the view on the first vertex. The width is the plan distance from the first
            // to the last vertex, so a single vertex gives width 0. At least one vertex is
            // required, since First() throws on an empty dictionary.
            ViewTableRecord view = (ViewTableRecord)Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView().Clone();
            view.CenterPoint = Helper.ToPoint2d_Em(Vertices.First().Value);
            view.Width = (Helper.ToPoint2d_Em(Vertices.First().Value)).GetDistanceTo(Helper.ToPoint2d_Em(Vertices.Last().Value));
            Application.DocumentManager.MdiActiveDocument.Editor.SetCurrentView(view);
        }

        /// <summary>
        /// Like SetMementoXml but without re-triangulating: the loaded triangles are used directly,
        /// drawn at once, and then any imported breaklines and boundary are drawn.
        /// </summary>
        public void SetMementoReb(MementoRebData mementoData)
        {
            Triangles = mementoData.Triangles;
            Vertices = mementoData.Vertices;
            Name = mementoData.Name;

            ConcurrentDictionary<string, EdgeDtm> edgesDictionary = new ConcurrentDictionary<string, EdgeDtm>();

            Parallel.ForEach(Triangles, pair =>
            {
                TriangleDtm t = pair.Value;

                if (!edgesDictionary.ContainsKey(t.Key01) && !edgesDictionary.ContainsKey(t.Key10))
                {
                    EdgeDtm ed01 = new EdgeDtm(t.Point0, t.Point1, t.P0, t.P1);
                    edgesDictionary[t.Key01] = ed01;
                }
                if (!edgesDictionary.ContainsKey(t.Key12) && !edgesDictionary.ContainsKey(t.Key21))
                {
                    EdgeDtm ed12 = new EdgeDtm(t.Point1, t.Point2, t.P1, t.P2);
                    edgesDictionary[t.Key12] = ed12;
                }
                if (!edgesDictionary.ContainsKey(t.Key20) && !edgesDictionary.ContainsKey(t.Key02))
                {
                    EdgeDtm ed20 = new EdgeDtm(t.Point2, t.Point0, t.P2, t.P0);
                    edgesDictionary[t.Key20] = ed20;
                }
            });
            EdgesArray = edgesDictionary.Values.ToArray();

            CreateGrid();

            _drawType = DrawType.PolyFaceMesh;
            _drawDtm = new DrawDtm(_drawType, this);
            // Draw runs after CreateGrid and the new drawer exist, because the drawer is built
            // from this model's current state.
            Draw();

            // Null or empty breakline and boundary lists are simply skipped.
            if (mementoData.Breaklines?.Count > 0)
            drawBreaklines(mementoData.Breaklines);
            if (mementoData.Boundaries?.Count > 0)
            drawBoundaries(mementoData.Boundaries);

            ViewTableRecord view = (ViewTableRecord)Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView().Clone();
            view.CenterPoint = Helper.ToPoint2d_Em(Vertices.First().Value);
            view.Width = (Helper.ToPoint2d_Em(Vertices.First().Value)).GetDistanceTo(Helper.ToPoint2d_Em(Vertices.Last().Value));
            Application.DocumentManager.MdiActiveDocument.Editor.SetCurrentView(view);
        }

        /// <summary>
        /// Projects selected drawing entities vertically onto the terrain surface and draws the
        /// results, then erases the entities that were projected. Selected entities of other kinds
        /// stay as they are.
        /// </summary>
        public void Drape()
        {
            if (Vertices == null || Vertices.Count == 0)
                return;

            SelectionSet selectionSet = ObjectSelector.SelectMultipleEntities();
            List<LineInfo> lineInfos = new List<LineInfo>();
            List<List<LineInfo>> polyInfos = new List<List<LineInfo>>();
            List<Point3d> pointInfos = new List<Point3d>();
            List<CircleInfo> circleInfos = new List<CircleInfo>();
            List<ObjectId> objectIdsToErase = new List<ObjectId>();

            ObjectId[] objectIds = selectionSet.GetObjectIds();

            // Entities are only read in this transaction. Draping and erasing happen after the
            // commit, and erasing comes last, so nothing is lost if a projection throws.
            using (Transaction trans = Helper.database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in objectIds)
                {
                    Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                    bool erase = true;
                    switch (ent)
                    {
                        case Line line:
                            lineInfos.Add(new LineInfo(line.StartPoint, line.EndPoint));
                            break;
                        case Polyline pl:
                        case Polyline2d pl2d:
                        case Polyline3d pl3d:
                            List<LineInfo> polygonInfos = new List<LineInfo>();
                            // The reader returns the vertices of any of the three polyline kinds.
                            // A closed one gets its first vertex appended, so the ring's last side
                            // is draped too.
                            List<Point3d> vertices = PolylineReader.ReadAnyPolyline(id, out bool isClosed);
                            if (isClosed)
                                vertices.Add(vertices.First());
                            // Consecutive vertex pairs become straight segments: n vertices give
                            // n-1 segments.
                            for (int i = 0; i < vertices.Count - 1; i++)
                                polygonInfos.Add(new LineInfo(vertices[i], vertices[i + 1]));

                            polyInfos.Add(polygonInfos);
                            break;
                        case DBPoint dbPoint:
                            pointInfos.Add(dbPoint.Position);
                            break;
                        case Circle circle:
                            circleInfos.Add(new CircleInfo(circle.Center, circle.Radius));
                            break;
                        // Block references count as points at their insertion position, but only
                        // those whose name IsValidName accepts; any other block falls to default
                        // and is kept.
                        case BlockReference blockReference when BlockReferenceExtensions.IsValidName(blockReference):
                            pointInfos.Add(blockReference.Position);
                            break;
                        default:
                            erase = false;
                            break;
                    }
                    // Only recognised entities are queued for erasing.
                    if (erase)
                        objectIdsToErase.Add(ent.Id);
                }

                trans.Commit();
            }

            // Draping order is lines, polylines, points, then circles. Each result is drawn on the
            // "123_DGM_Projeziert" layer.
            foreach (LineInfo lineInfo in lineInfos)
            {
                DrapeLine(lineInfo);
            }

            foreach (List<LineInfo> polyInfo in polyInfos)
            {
                DrapePolyline(polyInfo);
            }

            foreach (Point3d pointInfo in pointInfos)
            {
                DrapePoint(pointInfo);
            }

            foreach (CircleInfo circleInfo in circleInfos)
            {
                DrapeCircle(circleInfo);
            }

            Helper.EraseObject(objectIdsToErase);
        }

        /// <summary>
        /// Draws the circle again at the surface height of its centre. The radius is kept and the
        /// circle stays horizontal. A centre outside every triangle gives no circle.
        /// </summary>
        private void DrapeCircle(CircleInfo circle)
        {
            KeyValuePair<int, TriangleDtm>[] triangles = Triangles.ToArray();
            foreach (KeyValuePair<int, TriangleDtm> triangle in triangles)
            {
                // The first triangle containing the centre in plan is used; the scan stops there.
                if (Helper.PointInTriangle(circle.CenterPoint2D,
                                    Helper.ToPoint2d_Em(triangle.Value.Point0),
                                    Helper.ToPoint2d_Em(triangle.Value.Point1),
                                    Helper.ToPoint2d_Em(triangle.Value.Point2)))
                {
                    Line3d vertInters = new Line3d(circle.CenterPoint, Vector3d.ZAxis);
                    Plane plane = new Plane(triangle.Value.Point0, triangle.Value.Point1, triangle.Value.Point2);
                    // The vertical line through the centre is cut with that triangle's plane. A
                    // vertical triangle has no such cut, and the method then throws.
                    Point3d[] pointIntersection = vertInters.IntersectWith(plane);
                    if (pointIntersection == null || pointIntersection.Length == 0)
                        throw new Exception("Line to triangle - No intersection, but it should be!");

                    Helper.DrawCircle(pointIntersection[0], circle.Radius, "123_DGM_Projeziert", Color.FromRgb(0xFF, 0xBF, 0x00));
                    break;
                }
            }
        }

        /// <summary>
        /// Same search as DrapeCircle, but only a point is drawn at the surface height. A point
        /// outside the model's plan area gives nothing.
        /// </summary>
        private void DrapePoint(Point3d point)
        {
            KeyValuePair<int, TriangleDtm>[] triangles = Triangles.ToArray();
            foreach (KeyValuePair<int, TriangleDtm> triangle in triangles)
            {
                if (Helper.PointInTriangle(Helper.ToPoint2d_Em(point),
                                    Helper.ToPoint2d_Em(triangle.Value.Point0),
                                    Helper.ToPoint2d_Em(triangle.Value.Point1),
                                    Helper.ToPoint2d_Em(triangle.Value.Point2)))
                {
                    Line3d vertInters = new Line3d(point, Vector3d.ZAxis);
                    Plane plane = new Plane(triangle.Value.Point0, triangle.Value.Point1, triangle.Value.Point2);
                    Point3d[] pointIntersection = vertInters.IntersectWith(plane);
                    if (pointIntersection == null || pointIntersection.Length == 0)
                        throw new Exception("Line to triangle - No intersection, but it should be!");

                    Helper.DrawPoint(pointIntersection[0], "123_DGM_Projeziert", Color.FromRgb(0xFF, 0xBF, 0x00));
                    break;
                }
            }
        }

        /// <summary>
        /// Turns a straight line into a 3D polyline on the surface. Its vertices are the line's
        /// plan crossings with mesh edges plus its two end points lifted onto the surface; end
        /// points outside the model are simply left out.
        /// </summary>
        private void DrapeLine(LineInfo lineInfo)
        {
            LineSegment2d line = new LineSegment2d(lineInfo.StartPoint2D, lineInfo.EndPoint2D);
            List<Point3d> intersectionPoints = new List<Point3d>();

            // Every edge is checked with a cheap crossing test before the exact intersection is
            // computed.
            foreach (EdgeDtm edge in EdgesArray)
            {
                if (!Helper.DoLineSegmentsIntersect(line.StartPoint.X, line.StartPoint.Y,
                                            line.EndPoint.X, line.EndPoint.Y,
                                            edge.Point1.X, edge.Point1.Y,
                                            edge.Point2.X, edge.Point2.Y))
                    continue;

                Point2d[] intersection = line.IntersectWith(new LineSegment2d(Helper.ToPoint2d_Em(edge.Point1),
                                                                           Helper.ToPoint2d_Em(edge.Point2)));
                if (intersection != null && intersection.Length != 0)
                {
                    Line3d vertInters = new Line3d(Helper.ToPoint3d_Em(intersection[0]), Vector3d.ZAxis);
                    Line3d edgeLine = new Line3d(edge.Point1, edge.Point2);
                    // The vertical line through the plan crossing meets the edge, so the closest
                    // point on the edge is the edge's point at that plan position. Its Z is
                    // interpolated along the edge. For edge (0,0,10)–(10,0,20) crossed at x=4 this
                    // gives (4,0,14).
                    PointOnCurve3d[] drawOnPoint = edgeLine.GetClosestPointTo(vertInters);
                    if (drawOnPoint == null || drawOnPoint.Length == 0)
                        throw new Exception("Ne intersection, but it should be!");

                    intersectionPoints.Add(drawOnPoint[0].Point);
                }
            }

            // Each end point is lifted onto the first triangle containing it, as in DrapePoint.
            KeyValuePair<int, TriangleDtm>[] triangles = Triangles.ToArray();

            foreach (KeyValuePair<int, TriangleDtm> triangle in triangles)
            {
                if (Helper.PointInTriangle(lineInfo.StartPoint2D,
                                    Helper.ToPoint2d_Em(triangle.Value.Point0),
                                    Helper.ToPoint2d_Em(triangle.Value.Point1),
                                    Helper.ToPoint2d_Em(triangle.Value.Point2)))
                {
                    Line3d vertInters = new Line3d(lineInfo.StartPoint, Vector3d.ZAxis);
                    Plane plane = new Plane(triangle.Value.Point0, triangle.Value.Point1, triangle.Value.Point2);
                    Point3d[] pointIntersection = vertInters.IntersectWith(plane);
                    if (pointIntersection == null || pointIntersection.Length == 0)
                        throw new Exception("Line to triangle - No intersection, but it should be!");

                    intersectionPoints.Add(pointIntersection[0]);
                    break;
                }
            }

            foreach (KeyValuePair<int, TriangleDtm> triangle in triangles)
            {
                if (Helper.PointInTriangle(lineInfo.EndPoint2D,
                                    Helper.ToPoint2d_Em(triangle.Value.Point0),
                                    Helper.ToPoint2d_Em(triangle.Value.Point1),
                                    Helper.ToPoint2d_Em(triangle.Value.Point2)))
                {
                    Line3d vertInters = new Line3d(lineInfo.EndPoint, Vector3d.ZAxis);
                    Plane plane = new Plane(triangle.Value.Point0, triangle.Value.Point1, triangle.Value.Point2);
                    Point3d[] pointIntersection = vertInters.IntersectWith(plane);
                    if (pointIntersection == null || pointIntersection.Length == 0)
                        throw new Exception("Line to triangle - No intersection, but it should be!");

                    intersectionPoints.Add(pointIntersection[0]);
                    break;
                }
            }

            // Points on a straight, non-horizontal segment are ordered by Y. When the plan angle
            // is exactly 0 or π all Y values match, so X is used instead. Both sorts ascend, so
            // the polyline may run opposite to the original line.
            if (lineInfo.GetVector2d().Angle != 0 && lineInfo.GetVector2d().Angle != Math.PI)
            {
                intersectionPoints = intersectionPoints.OrderBy(o => o.Y).ToList();
            }
            else
            {
                intersectionPoints = intersectionPoints.OrderBy(o => o.X).ToList();
            }

            Helper.DrawPolyline(intersectionPoints, "123_DGM_Projeziert", Color.FromRgb(0xFF, 0xBF, 0x00));
        }

        /// <summary>
        /// Turns a lightweight polyline's segments into straight pieces. An arc becomes its chord
        /// from start to end, and any other segment type adds nothing.
        /// </summary>
        private void GetPolylineData(Polyline polyline, List<LineInfo> polySegmentsList)
        {
            for (int i = 0; i < polyline.NumberOfVertices; i++)
            {
                if (polyline.GetSegmentType(i) == SegmentType.Line)
                {
                    LineSegment2d line = polyline.GetLineSegment2dAt(i);
                    polySegmentsList.Add(new LineInfo(Helper.ToPoint3d_Em(line.StartPoint), Helper.ToPoint3d_Em(line.EndPoint)));
                }
                else if (polyline.GetSegmentType(i) == SegmentType.Arc)
                {
                    CircularArc2d arc = polyline.GetArcSegment2dAt(i);
                    polySegmentsList.Add(new LineInfo(Helper.ToPoint3d_Em(arc.StartPoint), Helper.ToPoint3d_Em(arc.EndPoint)));
                }
                else
                { }
            }
        }

        /// <summary>
        /// Drapes each segment in turn and concatenates the results into one polyline. The points
        /// of one segment all come before the next segment's points.
        /// </summary>
        private void DrapePolyline(List<LineInfo> polySegmentsList)
        {
            List<Point3d> drawPoints = new List<Point3d>();
            foreach (LineInfo lineInfo in polySegmentsList)
            {
                DrapePlLineSegment(lineInfo, drawPoints);
            }

            Helper.DrawPolyline(drawPoints, "123_DGM_Projeziert", Color.FromRgb(0xFF, 0xBF, 0x00));
        }

        /// <summary>
        /// Parallel version of DrapeLine's crossing search, adding into drawPoints. An exception
        /// thrown inside a Parallel.ForEach reaches the caller wrapped in an AggregateException.
        /// </summary>
        private void DrapePlLineSegment(LineInfo lineInfo, List<Point3d> drawPoints)
        {
            LineSegment2d line = new LineSegment2d(lineInfo.StartPoint2D, lineInfo.EndPoint2D);
            // A ConcurrentBag is used because the parallel loops below add to it from several
            // threads at once.
            ConcurrentBag<Point3d> intersectionPoints = new ConcurrentBag<Point3d>();

            EdgeDtm[] edgesArray = EdgesArray;
            Parallel.ForEach(edgesArray, edge =>
            {
                if (!Helper.DoLineSegmentsIntersect(line.StartPoint.X, line.StartPoint.Y,
                                                    line.EndPoint.X, line.EndPoint.Y,
                                                    edge.Point1.X, edge.Point1.Y,
                                                    edge.Point2.X, edge.Point2.Y))
                    return;

                Point2d[] intersection = line.IntersectWith(new LineSegment2d(Helper.ToPoint2d_Em(edge.Point1),
                                                                           Helper.ToPoint2d_Em(edge.Point2)));
                if (intersection != null && intersection.Length != 0)
                {
                    Line3d vertInters = new Line3d(Helper.ToPoint3d_Em(intersection[0]), Vector3d.ZAxis);
                    Line3d edgeLine = new Line3d(edge.Point1, edge.Point2);
                    PointOnCurve3d[] drawOnPoint = edgeLine.GetClosestPointTo(vertInters);
                    if (drawOnPoint == null || drawOnPoint.Length == 0)
                        throw new Exception("Ne intersection, but it should be!");

                    intersectionPoints.Add(drawOnPoint[0].Point);
                }
            });

            KeyValuePair<int, TriangleDtm>[] triangles = Triangles.ToArray();

            // Looks for the triangle containing the start point. state.Stop ends the search once a
            // thread finds one, but iterations already running still finish.
            Parallel.ForEach(triangles, (triangle, state) =>
            {
                if (Helper.PointInTriangle(lineInfo.StartPoint2D,
                                    Helper.ToPoint2d_Em(triangle.Value.Point0),
                                    Helper.ToPoint2d_Em(triangle.Value.Point1),
                                    Helper.ToPoint2d_Em(triangle.Value.Point2)))
                {
                    Line3d vertInters = new Line3d(lineInfo.StartPoint, Vector3d.ZAxis);
                    Plane plane = new Plane(triangle.Value.Point0, triangle.Value.Point1, triangle.Value.Point2);
                    Point3d[] pointIntersection = vertInters.IntersectWith(plane);
                    if (pointIntersection == null || pointIntersection.Length == 0)
                        throw new Exception("Line to triangle - No intersection, but it should be!");

                    intersectionPoints.Add(pointIntersection[0]);
                    state.Stop();
                }
            });

            Parallel.ForEach(triangles, (triangle, state) =>
            {
                if (Helper.PointInTriangle(lineInfo.EndPoint2D,
                                           Helper.ToPoint2d_Em(triangle.Value.Point0),
                                           Helper.ToPoint2d_Em(triangle.Value.Point1),
                                           Helper.ToPoint2d_Em(triangle.Value.Point2)))
                {
                    Line3d vertInters = new Line3d(lineInfo.EndPoint, Vector3d.ZAxis);
                    Plane plane = new Plane(triangle.Value.Point0, triangle.Value.Point1, triangle.Value.Point2);
                    Point3d[] pointIntersection = vertInters.IntersectWith(plane);
                    if (pointIntersection == null || pointIntersection.Length == 0)
                        throw new Exception("Line to triangle - No intersection, but it should be!");

                    intersectionPoints.Add(pointIntersection[0]);
                    state.Stop();
                }
            });

            // Sorted by plan distance from the segment's start point, so the order follows the
            // segment's own direction whatever its angle.
            List<Point3d> sortedItems = intersectionPoints.Select(x => new Tuple<double, Point3d>(lineInfo.StartPoint2D.GetDistanceTo(Helper.ToPoint2d_Em(x)), x))
                .OrderBy(o => o.Item1).Select(o => o.Item2).ToList();
            drawPoints.AddRange(sortedItems);
        }

        /// <summary>
        /// Turns the selected points and breaklines into TriangleNet input. It rounds and
        /// deduplicates the points, splits crossing breaklines at their crossings, maps breakline
        /// ends to point indices (adding new points as needed), drops repeated edges and then fills
        /// _input.
        /// </summary>
        private void PrepareInput()
        {
            var edge = new List<Edge>();

            var breaklines = SelectedBreaklinesList;
            // Repeated points are removed first; the breakline list is replaced by rounded copies
            // below, so SelectedBreaklinesList itself stays unchanged.
            var pointList = SelectedPointsList.Distinct().ToList();

            //zaokruzuje koordinate tacaka ako sadrze vise decimala od decimalPlaces
            const int decimalPlaces = 8;

            // Rounding to 8 decimals makes nearly equal coordinates compare equal in the grouping
            // and matching below.
            pointList = pointList.Select(p => RoundPointIfMoreDecimalPlaces(p, decimalPlaces)).ToList();

            // Points sharing exact X and Y after rounding collapse to the first one, so that
            // point's Z wins. For (5,5,10) and (5,5,12), 10 is kept.
            pointList = pointList
                .GroupBy(p => new { p.X, p.Y })
                .Select(grp => grp.First())
                .ToList();

            breaklines = breaklines.Select(l =>
            {
                return new LineInfo3D(RoundPointIfMoreDecimalPlaces(l.StartPoint, decimalPlaces),
                                      RoundPointIfMoreDecimalPlaces(l.EndPoint, decimalPlaces));
            }).ToList();

            // The bound is re-read on every pass, so pieces appended during splitting are also
            // tested against the lines after them.
            for (int i = 0; i < breaklines.Count - 1; i++)
            {
                for (int j = i + 1; j < breaklines.Count; j++)
                {
                    LineInfo3D line1 = breaklines[i];
                    LineInfo3D line2 = breaklines[j];

                    // Pairs that already share an end point in plan are not split.
                    if (line1.StartPoint2D == line2.StartPoint2D
                        || line1.StartPoint2D == line2.EndPoint2D
                        || line1.EndPoint2D == line2.StartPoint2D
                        || line1.EndPoint2D == line2.EndPoint2D)
                        continue;

                    if (!Helper.DoLineSegmentsIntersect(line1.StartPoint.X, line1.StartPoint.Y, line1.EndPoint.X,
                        line1.EndPoint.Y, line2.StartPoint.X, line2.StartPoint.Y, line2.EndPoint.X, line2.EndPoint.Y))
                        continue;

                    // Where two breaklines cross, the height is taken from line i at that spot,
                    // and both lines are cut there so they share one vertex. For A (0,0)–(10,0)
                    // and B (5,-5)–(5,5): A becomes (0,0)–(5,0), B becomes (5,-5)–(5,0), and
                    // (5,0)–(10,0) and (5,0)–(5,5) are appended.
                    Point2d[] intersection = line1.GetLine2d().IntersectWith(line2.GetLine2d());
                    if (intersection != null && intersection.Length != 0)
                    {
                        Line3d vertInters = new Line3d(Helper.ToPoint3d_Em(intersection[0]), Vector3d.ZAxis);
                        Line3d edgeLine = line1.GetLine3d();
                        PointOnCurve3d[] drawOnPoint = edgeLine.GetClosestPointTo(vertInters);
                        if (drawOnPoint == null || drawOnPoint.Length == 0)
                            throw new Exception("Ne intersection, but it should be!");

                        Point3d intersectionPoint = drawOnPoint[0].Point;

                        // LineInfo3D is changed in place. Later pairs for the same i therefore
                        // test the shortened piece, while the cut-off part is tested when its own
                        // turn comes as an appended entry.
                        Point3d endPoint = breaklines[i].EndPoint;
                        breaklines[i].EndPoint = intersectionPoint;                      
                        breaklines.Add(new LineInfo3D(intersectionPoint, endPoint));
                        endPoint = breaklines[j].EndPoint;
                        breaklines[j].EndPoint = intersectionPoint;
                        breaklines.Add(new LineInfo3D(intersectionPoint, endPoint));
                    }
                }
            }

            //add breaklines(edges) in triangulation

            foreach (LineInfo3D lineInfo in breaklines)
            {
                // Breaklines that shrank to a single plan point are dropped.
                if (lineInfo.StartPoint2D == lineInfo.EndPoint2D)
                    continue;

                // Each end point is matched to a point by plan position; an unmatched end is
                // appended to pointList. Breakline ends, including crossing points, therefore
                // always become vertices.
                edge.Add(new Edge(IndexOfPointInList(pointList, lineInfo.StartPoint),
                                  IndexOfPointInList(pointList, lineInfo.EndPoint)));
            }

            if (edge.Count > 0)
            {
                // Lengths are measured between the matched points, so for an end that matched an
                // existing point, that point's Z is used and not the breakline's own Z.
                MaxBreaklineLength = edge.Max(e => Helper.DistanceBetween3dPoints(pointList[e.P0], pointList[e.P1]));
            }

            //eliminate duplicated edges
            List<Edge> edgeWithoutDuplicates = new List<Edge>();

            // Edges equal in either direction are dropped, keeping the first. For example, 3–7 and
            // 7–3 leave one edge. The check is a pairwise comparison against every edge kept so
            // far.
            foreach (var e in edge)
            {
                bool isDuplicated = false;

                foreach (var e2 in edgeWithoutDuplicates)
                {
                    if ((e.P0 == e2.P0 && e.P1 == e2.P1) || (e.P1 == e2.P0 && e.P0 == e2.P1))
                    {
                        isDuplicated = true; break;
                    }
                }

                if (!isDuplicated)
                {
                    edgeWithoutDuplicates.Add(e);
                }
            }

            // Points go in list order, so each point's list position is its input index, which is
            // exactly what the edge indices above refer to.
            _input = new InputGeometry(pointList.Count);

            foreach (var v in pointList)
            {
                _input.AddPoint(v.X, v.Y, v.Z);
            }

            foreach (var e in edgeWithoutDuplicates)
            {
                _input.AddSegment(e.P0, e.P1);
            }
        }

        private Point3d RoundPointIfMoreDecimalPlaces(Point3d point, int decimalPlaces)
        {
            return new Point3d(RoundCoordIfMoreDecimalPlaces(point.X, decimalPlaces),
                               RoundCoordIfMoreDecimalPlaces(point.Y, decimalPlaces),
                               RoundCoordIfMoreDecimalPlaces(point.Z, decimalPlaces));
        }

        /// <summary>
        /// Always rounds half away from zero to the given decimals. 0.123456789 becomes 0.12345679,
        /// and a value with fewer decimals stays as it is.
        /// </summary>
        private double RoundCoordIfMoreDecimalPlaces(double coord, int decimalPlaces)
        {
            double coord2 = coord;

            coord2 = Math.Round(coord, decimalPlaces, MidpointRounding.AwayFromZero);

            return coord2;
        }

        /// <summary>
        /// Compares plan positions only; Z plays no part. A new point is appended and its new index
        /// returned, so the caller's list grows.
        /// </summary>
        private int IndexOfPointInList(List<Point3d> pointList, Point3d point)
        {
            for (int i = 0; i < pointList.Count; i++)
            {
                if (Helper.ToPoint2d_Em(pointList[i]) == Helper.ToPoint2d_Em(point))
                {
                    return i;
                }
            }

            pointList.Add(point);
            return pointList.Count - 1;
        }

        private void Triangulate()
        {
            // Convex keeps the triangulation over the whole convex hull of the input; Boundary
            // trims it afterwards.
            _mesh = new Mesh();     //Make mesh with properties: Convex=true
            _mesh.Behavior.Convex = true;
            _mesh.Triangulate(_input); //Make Delaunay triangulation

            // Edges come straight from the mesh with coordinates looked up by mesh vertex id.
            // Boundary rebuilds them later from the trimmed triangles.
            EdgesArray = _mesh.Edges.Select(e => new EdgeDtm(Helper.ToPoint3d_Em(_mesh.VerticesDictionary[e.P0]),
                                                             Helper.ToPoint3d_Em(_mesh.VerticesDictionary[e.P1]), e.P0, e.P1)).ToArray();

            //cast triangulation data to local representation---------------
            Vertices = _mesh.VerticesDictionary.ToDictionary(entry => entry.Key,
                                                      entry => Helper.ToPoint3d_Em(entry.Value));

            // Triangles keep the mesh's keys and vertex ids; only their corner coordinates are
            // missing at this point.
            Triangles = _mesh.TrianglesDictonary.ToDictionary(entry => entry.Key,
                                                        entry => Helper.ToTriangleDtm_Em(entry.Value));
            // Each iteration writes only its own triangle and only reads Vertices, so the corners
            // can be filled in parallel. Boundary needs them for its geometric tests.
            Parallel.ForEach(Triangles, triangleDtm =>
            {
                //set points for every triangle
                triangleDtm.Value.Point0 = Vertices[triangleDtm.Value.P0];
                triangleDtm.Value.Point1 = Vertices[triangleDtm.Value.P1];
                triangleDtm.Value.Point2 = Vertices[triangleDtm.Value.P2];
            });
        }

        /// <summary>
        /// Trims the mesh to the boundary polygons, then renumbers the surviving vertices 0..n-1
        /// and rebuilds the edges from the surviving triangles. Without boundary polygons nothing
        /// is removed, but the renumbering and edge rebuild still run.
        /// </summary>
        private void Boundary()
        {
            // The same 0.000001 tolerance appears literally in the triangle tests below: anything
            // closer than that to a polygon's border counts as on it.
            double stepToBoundary = 0.000001;

            //delete points and triangles that are not in boundary----------------
            List<int> pointsToDelete = new List<int>();

            foreach (var point in Vertices)
            {
                bool pointIsFinished = false;

                // A point inside a polygon of OuterBoundaryList is removed unless it lies on or
                // near its border; one polygon is enough to remove it.
                foreach (var innerBoundary in OuterBoundaryList)
                {
                    if (Helper.IsPointInPolygon(innerBoundary, Helper.ToPoint2d_Em(point.Value)))
                    {
                        if (Helper.IsPointOnPolygonBorder(innerBoundary, Helper.ToPoint2d_Em(point.Value)))
                        {
                            continue;

                        }

                        if (Helper.MinDistanceFromPointToPolygonBorder(innerBoundary, Helper.ToPoint2d_Em(point.Value)) < stepToBoundary)
                        {
                            continue;

                        }

                        pointsToDelete.Add(point.Key);
                        pointIsFinished = true;
                        break;
                    }
                }

                if (pointIsFinished)
                    continue;

                // A point outside a polygon of InnerBoundaryList is removed unless it is on or
                // near its border. With several such polygons, a point survives only if it is
                // inside or on every one.
                foreach (var excludeBoundary in InnerBoundaryList)
                {
                    if (!Helper.IsPointInPolygon(excludeBoundary, Helper.ToPoint2d_Em(point.Value)))
                    {
                        if (Helper.IsPointOnPolygonBorder(excludeBoundary, Helper.ToPoint2d_Em(point.Value)))
                        {
                            continue;
                        }
                        if (Helper.MinDistanceFromPointToPolygonBorder(excludeBoundary, Helper.ToPoint2d_Em(point.Value)) < stepToBoundary)
                        {
                            continue;
                        }

                        pointsToDelete.Add(point.Key);
                        pointIsFinished = true;
                        break;
                    }
                }
            }

            if (pointsToDelete.Count > 0)
            {
                foreach (var p in pointsToDelete)
                {
                    Vertices.Remove(p);
                }
            }

            // A triangle is removed if it uses a removed point, or if any test below finds a
            // polygon border cutting into it. The tests run for each polygon until one of them
            // hits.
            List<int> trianglesToDelete = new List<int>();

            foreach (var triangle in Triangles)
            {
                bool triangleIsFinished = false;

                foreach (int p in pointsToDelete)
                {
                    if (triangle.Value.P0 == p || triangle.Value.P1 == p || triangle.Value.P2 == p)
                    {
                        trianglesToDelete.Add(triangle.Key);
                        triangleIsFinished = true;
                        break;
                    }
                }

                if (triangleIsFinished)
                    continue;

                List<Point2d> trianglePointArray = new List<Point2d>();
                trianglePointArray.Add(Helper.ToPoint2d_Em(triangle.Value.Point0));
                trianglePointArray.Add(Helper.ToPoint2d_Em(triangle.Value.Point1));
                trianglePointArray.Add(Helper.ToPoint2d_Em(triangle.Value.Point2));

                foreach (var outerBoundary in OuterBoundaryList)
                {
                    // A side's midpoint lying clearly inside an excluding polygon means the
                    // triangle reaches into it, even when all three corners were kept because they
                    // sit on the border.
                    if (Helper.IsPointInPolygon(outerBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point0), Helper.ToPoint2d_Em(triangle.Value.Point1))))
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(outerBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point0), Helper.ToPoint2d_Em(triangle.Value.Point1))) > 0.000001)
                        {
                            trianglesToDelete.Add(triangle.Key);
                            triangleIsFinished = true;
                            break;
                        }
                    }

                    if (Helper.IsPointInPolygon(outerBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point1), Helper.ToPoint2d_Em(triangle.Value.Point2))))
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(outerBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point1), Helper.ToPoint2d_Em(triangle.Value.Point2))) > 0.000001)
                        {
                            trianglesToDelete.Add(triangle.Key);
                            triangleIsFinished = true;
                            break;
                        }
                    }

                    if (Helper.IsPointInPolygon(outerBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point2), Helper.ToPoint2d_Em(triangle.Value.Point0))))
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(outerBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point2), Helper.ToPoint2d_Em(triangle.Value.Point0))) > 0.000001)
                        {
                            trianglesToDelete.Add(triangle.Key);
                            triangleIsFinished = true;
                            break;
                        }
                    }

                    // A polygon corner lying clearly inside the triangle means the border notches
                    // into it, even when no side midpoint shows this.
                    foreach (var point in outerBoundary)
                    {
                        if (Helper.IsPointInPolygon(trianglePointArray, point))
                        {
                            if (Helper.MinDistanceFromPointToPolygonBorder(trianglePointArray, point) > 0.000001)
                            {
                                trianglesToDelete.Add(triangle.Key);
                                triangleIsFinished = true;
                                break;
                            }
                        }
                    }

                    if (triangleIsFinished)
                        break;

                    // The last test catches a polygon that passes through a side between two of
                    // its crossings while the side's ends stay clear of the border.
                    if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(outerBoundary, new LineInfo3D(triangle.Value.Point0, triangle.Value.Point1)))
                    {
                        trianglesToDelete.Add(triangle.Key); triangleIsFinished = true;
                    }
                    else if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(outerBoundary, new LineInfo3D(triangle.Value.Point1, triangle.Value.Point2)))
                    {
                        trianglesToDelete.Add(triangle.Key); triangleIsFinished = true;
                    }
                    else if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(outerBoundary, new LineInfo3D(triangle.Value.Point2, triangle.Value.Point0)))
                    {
                        trianglesToDelete.Add(triangle.Key); triangleIsFinished = true;
                    }

                    if (triangleIsFinished)
                        break;
                }

                if (triangleIsFinished)
                    continue;

                foreach (var excludeBoundary in InnerBoundaryList)
                {
                    // Mirrors the tests above for the keep-area: a side midpoint clearly outside
                    // the polygon, one of its corners inside the triangle, or a double crossing
                    // removes the triangle.
                    if (!Helper.IsPointInPolygon(excludeBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point0), Helper.ToPoint2d_Em(triangle.Value.Point1))))
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(excludeBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point0), Helper.ToPoint2d_Em(triangle.Value.Point1))) > 0.000001)
                        {
                            trianglesToDelete.Add(triangle.Key);
                            triangleIsFinished = true;
                            break;
                        }
                    }

                    if (!Helper.IsPointInPolygon(excludeBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point1), Helper.ToPoint2d_Em(triangle.Value.Point2))))
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(excludeBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point1), Helper.ToPoint2d_Em(triangle.Value.Point2))) > 0.000001)
                        {
                            trianglesToDelete.Add(triangle.Key);
                            triangleIsFinished = true;
                            break;
                        }
                    }

                    if (!Helper.IsPointInPolygon(excludeBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point2), Helper.ToPoint2d_Em(triangle.Value.Point0))))
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(excludeBoundary, Helper.GetMidDistancePoint(Helper.ToPoint2d_Em(triangle.Value.Point2), Helper.ToPoint2d_Em(triangle.Value.Point0))) > 0.000001)
                        {
                            trianglesToDelete.Add(triangle.Key);
                            triangleIsFinished = true;
                            break;
                        }
                    }

                    foreach (var point in excludeBoundary)
                    {
                        if (Helper.IsPointInPolygon(trianglePointArray, point))
                        {
                            if (Helper.MinDistanceFromPointToPolygonBorder(trianglePointArray, point) > 0.000001)
                            {
                                trianglesToDelete.Add(triangle.Key);
                                triangleIsFinished = true;
                                break;
                            }
                        }
                    }

                    if (triangleIsFinished)
                        break;

                    if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(excludeBoundary, new LineInfo3D(triangle.Value.Point0, triangle.Value.Point1)))
                    {
                        trianglesToDelete.Add(triangle.Key); triangleIsFinished = true;
                    }
                    else if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(excludeBoundary, new LineInfo3D(triangle.Value.Point1, triangle.Value.Point2)))
                    {
                        trianglesToDelete.Add(triangle.Key); triangleIsFinished = true;
                    }
                    else if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(excludeBoundary, new LineInfo3D(triangle.Value.Point2, triangle.Value.Point0)))
                    {
                        trianglesToDelete.Add(triangle.Key); triangleIsFinished = true;
                    }

                    if (triangleIsFinished)
                        break;
                }

                if (triangleIsFinished)
                    continue;
            }

            if (trianglesToDelete.Count > 0)
            {
                foreach (int tri in trianglesToDelete)
                {
                    Triangles.Remove(tri);
                }
            }


            //renumber vertices and update triangle indices---------------------

            int pointIndex2 = 0;

            // Surviving vertices get new keys 0..n-1 in enumeration order, and oldData maps old
            // keys to new. For survivors 0, 2 and 5, triangle (2,5,0) becomes (1,2,0). Every
            // lookup succeeds because triangles using removed points were deleted above.
            Dictionary<int, Point3d> newPoints = new Dictionary<int, Point3d>();
            Dictionary<int, int> oldData = new Dictionary<int, int>();

            foreach (KeyValuePair<int, Point3d> item in Vertices)
            {
                newPoints.Add(pointIndex2, item.Value);
                oldData.Add(item.Key, pointIndex2);
                pointIndex2++;
            }

            // Only the indices change; the triangles' stored corner coordinates stay valid because
            // the points did not move.
            foreach (KeyValuePair<int, TriangleDtm> item2 in Triangles)
            {
                item2.Value.P0 = oldData[item2.Value.P0];
                item2.Value.P1 = oldData[item2.Value.P1];
                item2.Value.P2 = oldData[item2.Value.P2];
            }

            Vertices = newPoints;

            //update edges-------------------------------------------------
            Dictionary<string, EdgeDtm> edges = new Dictionary<string, EdgeDtm>();

            // Rebuilds edges from the surviving triangles only, keyed "a*b" and checked in both
            // directions. Triangle (3,7,9) stores 3*7, 7*9 and 9*3; a neighbour (7,3,12) finds 3*7
            // and skips its 7–3 side.
            foreach (var t in Triangles)
            {
                if (!edges.ContainsKey(t.Value.P0.ToString() + "*" + t.Value.P1.ToString()) &&
                    !edges.ContainsKey(t.Value.P1.ToString() + "*" + t.Value.P0.ToString()))
                {
                    EdgeDtm ed01 = new EdgeDtm(t.Value.Point0, t.Value.Point1, t.Value.P0, t.Value.P1);
                    edges.Add(t.Value.P0.ToString() + "*" + t.Value.P1.ToString(), ed01);
                }
                if (!edges.ContainsKey(t.Value.P1.ToString() + "*" + t.Value.P2.ToString()) &&
                    !edges.ContainsKey(t.Value.P2.ToString() + "*" + t.Value.P1.ToString()))
                {
                    EdgeDtm ed12 = new EdgeDtm(t.Value.Point1, t.Value.Point2, t.Value.P1, t.Value.P2);
                    edges.Add(t.Value.P1.ToString() + "*" + t.Value.P2.ToString(), ed12);
                }
                if (!edges.ContainsKey(t.Value.P2.ToString() + "*" + t.Value.P0.ToString()) &&
                    !edges.ContainsKey(t.Value.P0.ToString() + "*" + t.Value.P2.ToString()))
                {
                    EdgeDtm ed20 = new EdgeDtm(t.Value.Point2, t.Value.Point0, t.Value.P2, t.Value.P0);
                    edges.Add(t.Value.P2.ToString() + "*" + t.Value.P0.ToString(), ed20);
                }
            }

            EdgesArray = edges.Values.ToArray();
        }

        /// <summary>
        /// Returns true when the triangle side crosses the polygon border more than once and both
        /// of its ends lie more than 0.000001 from the border. A side that only touches the polygon
        /// at its ends is not counted as crossing into it.
        /// </summary>
        private bool DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(List<Point2d> boundary, LineInfo3D lineInfo)
        {
            double stepToBoundary = 0.000001;
            int intersectionsCounter = 0;
            for (int i = 0; i < boundary.Count; i++)
            {
                Point2d pt1bound = boundary[i];
                // The modulo closes the ring: the last corner pairs with the first, so the polygon
                // must not repeat its first point at the end.
                Point2d pt2bound = boundary[(i + 1) % boundary.Count];

                if (Helper.DoLineSegmentsIntersect(pt1bound, pt2bound, lineInfo.StartPoint2D, lineInfo.EndPoint2D))
                {
                    intersectionsCounter++;
                }
            }

            if (intersectionsCounter > 1)
            {
                if (Helper.MinDistanceFromPointToPolygonBorder(boundary, lineInfo.StartPoint2D) > stepToBoundary)
                {
                    if (Helper.MinDistanceFromPointToPolygonBorder(boundary, lineInfo.EndPoint2D) > stepToBoundary)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the uniform search grid over the vertices. It needs a vertex with key 0, which
        /// Boundary's renumbering provides whenever any vertex survives.
        /// </summary>
        private void CreateGrid()
        {
            xMin = Vertices[0].X;
            xMax = Vertices[0].X;
            yMin = Vertices[0].Y;
            yMax = Vertices[0].Y;


            // The four extremes are computed in parallel, each task writing its own field; WaitAll
            // makes sure all of them are set before the padding below.
            Task<double> xMaxTask = Task.Run(() => xMax = Vertices.Max(x => x.Value.X));
            Task<double> xMinTask = Task.Run(() => xMin = Vertices.Min(x => x.Value.X));
            Task<double> yMaxTask = Task.Run(() => yMax = Vertices.Max(x => x.Value.Y));
            Task<double> yMinTask = Task.Run(() => yMin = Vertices.Min(x => x.Value.Y));

            Task.WaitAll(xMaxTask, xMinTask, yMaxTask, yMinTask);

            // Padding by 1 keeps every corner strictly inside. (maxX − xMin)/GridCellSize then
            // stays below the cell count, so the index cast below never reaches the array's end.
            xMin -= 1;
            yMin -= 1;
            xMax += 1;
            yMax += 1;

            // With vertices spanning X 1..61 and Y 1..31 at cell size 30, the padded extents 62
            // and 32 give a 3×2 grid; the first index follows X.
            int rows = (int)Math.Ceiling((xMax - xMin) / GridCellSize);
            int cols = (int)Math.Ceiling((yMax - yMin) / GridCellSize);
            TriangleGrid = new List<int>[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    TriangleGrid[i, j] = new List<int>();
                }
            }

            // Each triangle is registered in every cell its plan bounding box touches. A cell may
            // therefore list triangles that do not actually cover it, and a lookup still has to
            // test containment.
            foreach (KeyValuePair<int, TriangleDtm> pair in Triangles)
            {
                double minX = pair.Value.Point0.X;
                double maxX = pair.Value.Point0.X;
                double minY = pair.Value.Point0.Y;
                double maxY = pair.Value.Point0.Y;

                if (pair.Value.Point1.X < minX) minX = pair.Value.Point1.X;
                if (pair.Value.Point2.X < minX) minX = pair.Value.Point2.X;
                if (pair.Value.Point1.X > maxX) maxX = pair.Value.Point1.X;
                if (pair.Value.Point2.X > maxX) maxX = pair.Value.Point2.X;
                if (pair.Value.Point1.Y < minY) minY = pair.Value.Point1.Y;
                if (pair.Value.Point2.Y < minY) minY = pair.Value.Point2.Y;
                if (pair.Value.Point1.Y > maxY) maxY = pair.Value.Point1.Y;
                if (pair.Value.Point2.Y > maxY) maxY = pair.Value.Point2.Y;

                // Floor of the offset over cell size. A triangle spanning X 25..35 and Y 10..20 in
                // the example grid gets first indices 0..1 and second index 0, so cells [0,0] and
                // [1,0].
                int minCol = (int)((minX - xMin) / GridCellSize);
                int minRow = (int)((minY - yMin) / GridCellSize);
                int maxCol = (int)((maxX - xMin) / GridCellSize);
                int maxRow = (int)((maxY - yMin) / GridCellSize);

                for (int i = minCol; i < maxCol + 1; i++)
                {
                    for (int j = minRow; j < maxRow + 1; j++)
                    {
                        TriangleGrid[i, j].Add(pair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Draws imported breaklines as plain lines between the vertices they name, creating the
        /// layer if it is missing.
        /// </summary>
        private void drawBreaklines(IEnumerable<global::DTM.DTM.LineDTM> lines)
        {
            string layerText = "123_DGM_Bruchkanten_import10";
            using (Transaction trans = Helper.database.TransactionManager.StartTransaction())
            {
                // Open the Layer table for write
                LayerTable lyrTbl = trans.GetObject(Helper.database.LayerTableId, OpenMode.ForWrite) as LayerTable;

                if (!lyrTbl.Has(layerText))
                {
                    LayerTableRecord lyrTblRcd = new LayerTableRecord();
                    lyrTblRcd.Name = layerText;
                    lyrTbl.Add(lyrTblRcd);
                }
                BlockTable bt = trans.GetObject(Helper.database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                foreach (var item in lines)
                {
                    // Lines naming a vertex key that no longer exists are skipped without notice.
                    if (!Vertices.ContainsKey(item.P1) || !Vertices.ContainsKey(item.P2))
                        continue;

                    Point3d pt1 = Vertices[item.P1];
                    Point3d pt2 = Vertices[item.P2];
                    Line line = new Line(pt1, pt2);
                    line.Layer = layerText;
                    btr.AppendEntity(line);
                    trans.AddNewlyCreatedDBObject(line, true);
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Joins the imported boundary lines into one closed plan polyline, on its own layer.
        /// </summary>
        private void drawBoundaries(IEnumerable<global::DTM.DTM.LineDTM> lines)
        {
             
            string layerText = "123_DGM_Umring_import10";
            Database db = Helper.database;
            List<Point3d> pt3List = new List<Point3d>();

            int numOfNoPoints = 0;
            // Assumes the lines come chained end to start. The ring starts at the first line's P1
            // and then takes each line's P2. For (3→7), (7→9), (9→3) this gives V3, V7, V9, V3.
            foreach (var item in lines)
            {
                if (pt3List.Count == 0)
                {
                    // This first lookup sits outside the try, so a missing first P1 key propagates
                    // as a KeyNotFoundException.
                    var pt = Vertices[item.P1];
                    pt3List.Add(pt);
                }                
                try
                {
                    // A missing P2 is counted and left out, which shortens the ring instead of
                    // stopping the import.
                    var pt = Vertices[item.P2];
                    pt3List.Add(pt);
                }
                catch
                {
                    numOfNoPoints++;                    
                }
               
            }

            // The user is warned once with the total number of points left out.
            if (numOfNoPoints > 0) System.Windows.Forms.MessageBox.Show(string.Format("Total {0} of boundary points not found!", numOfNoPoints), "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                //kreira se novi sloj ako ne postoji----
                LayerTable lyrTbl = trans.GetObject(Helper.database.LayerTableId, OpenMode.ForWrite) as LayerTable;
                if (!lyrTbl.Has(layerText))
                {
                    LayerTableRecord lyrTblRcd = new LayerTableRecord();
                    lyrTblRcd.Name = layerText;
                    lyrTbl.Add(lyrTblRcd);
                }

                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Polyline pl = new Polyline();
                pl.Layer = layerText;
                pl.Closed = true;

                btr.AppendEntity(pl);
                trans.AddNewlyCreatedDBObject(pl, true);

                for (int i = 0; i < pt3List.Count; i++)
                {
                    Point3d currPnt = pt3List[i];
                    // Only X and Y are used, so the boundary polyline lies in the plane of zero
                    // elevation rather than on the terrain.
                    pl.AddVertexAt(i, new Point2d(currPnt.X, currPnt.Y), 0, 0, 0);
                }

                trans.Commit();
            }
        }



        /// <summary>
        /// Draws the model in the drawer's current draw type.
        /// </summary>
        public void Draw()
        {
            _drawDtm.Draw(this);
        }

        /// <summary>
        /// Draws every edge as a red line in a single transaction, rather than one helper call per
        /// edge as in DrawLines.
        /// </summary>
        private void DrawLinesOneTransaction()
        {
            EdgeDtm[] edgesArray = EdgesArray;
            using (Transaction trans = Helper.database.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(Helper.database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                foreach (EdgeDtm e in edgesArray)
                {
                    Line line = new Line(e.Point1, e.Point2);
                    line.Color = Color.FromRgb(0xFF, 0x00, 0x00);

                    btr.AppendEntity(line);
                    trans.AddNewlyCreatedDBObject(line, true);
                }
                trans.Commit();
            }
        }

        private void DrawLines()
        {
            EdgeDtm[] edgesArray = EdgesArray;
            foreach (EdgeDtm e in edgesArray)
            {
                Helper.DrawLine(e.Point1, e.Point2);
            }
        }

        private void DrawPolyFaceMesh()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // Start a transaction
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Open the Block table for read
                BlockTable bTable = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);

                // Open the Block table record Model space for write
                BlockTableRecord block = (BlockTableRecord)trans.GetObject(
                bTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // The mesh is added to the database before any vertex, because vertices and faces
                // can only be appended to a database-resident PolyFaceMesh.
                PolyFaceMesh mesh = new PolyFaceMesh();
                mesh.SetDatabaseDefaults();
                block.AppendEntity(mesh);
                trans.AddNewlyCreatedDBObject(mesh, true);

                // Add vertex and face contituents to the PolyFaceMesh
                foreach (Point3d pk3 in Vertices.Values)
                {
                    PolyFaceMeshVertex vertex = new PolyFaceMeshVertex(pk3);
                    mesh.AppendVertex(vertex);
                    trans.AddNewlyCreatedDBObject(vertex, true);
                }

                foreach (TriangleDtm triangle in Triangles.Values)
                {
                    // Face records number vertices from 1, hence the +1. The fourth index 0 makes
                    // the face a triangle. Vertex numbers are shorts, so keys must stay below
                    // 32767.
                    FaceRecord face = new FaceRecord((short)(triangle.P0 + 1), (short)(triangle.P1 + 1), (short)(triangle.P2 + 1), 0);
                    mesh.AppendFaceRecord(face);
                    trans.AddNewlyCreatedDBObject(face, true);

                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Draws each triangle as a separate 3D face with all edges visible, looking corners up by
        /// key.
        /// </summary>
        private void DrawFaces()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                foreach (TriangleDtm item in Triangles.Values)
                {
                    using (Face face = new Face(Vertices[item.P0],
                                                Vertices[item.P1],
                                                Vertices[item.P2],
                                                true, true, true, true))
                    {
                        btr.AppendEntity(face);
                        trans.AddNewlyCreatedDBObject(face, true);
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Draws the model as one subdivision mesh built from the vertex list and the face list.
        /// </summary>
        private void DrawSubDMesh()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // Start a transaction
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // Open the Block table for read
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                // Open the Block table record Model space for write
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Point3dCollection pt3dCol = new Point3dCollection();
                Int32Collection int32Col = new Int32Collection();

                foreach (Point3d pk3 in Vertices.Values)
                {
                    pt3dCol.Add(pk3);
                }

                // Each face is written as its corner count 3 followed by three 0-based positions
                // into pt3dCol. These positions match the keys only when the keys run 0..n-1 in
                // enumeration order.
                foreach (TriangleDtm tD in Triangles.Values)
                {
                    int32Col.Add(3);
                    int32Col.Add(tD.P0);
                    int32Col.Add(tD.P1);
                    int32Col.Add(tD.P2);
                }

                using (SubDMesh sDM = new SubDMesh())
                {
                    sDM.SetDatabaseDefaults();
                    // Smoothing level 0 keeps the flat triangles unsmoothed.
                    sDM.SetSubDMesh(pt3dCol, int32Col, 0);
                    btr.AppendEntity(sDM);
                    trans.AddNewlyCreatedDBObject(sDM, true);
                }
                trans.Commit();
            }
        }
    }


}
