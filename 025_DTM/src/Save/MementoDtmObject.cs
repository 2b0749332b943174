/*
 * Turns the state of a DTM into one delimited string in Data and rebuilds that state from the same
 * string. ConvertToString writes seven fields in fixed order: draw type, triangles, vertices,
 * edges, name, max breakline length, and a handle section whose layout depends on the draw type.
 * ConvertFromString splits Data back into those fields. It parses vertices first, because
 * triangles and edges take their points from the rebuilt Vertices dictionary by index. The handle
 * section is read last, since its format is chosen by the already parsed DrawTypeValue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DTM.DTM;
using TriangleNet;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DTM.Save
{
    public class MementoDtmObject
    {

        #region Properties

        /// <summary>
        /// The delimiters nest. _fieldDevider separates the seven top-level fields, _arrayDevider
        /// ends each entry of a collection, and _insideDevider1 separates the values within one
        /// entry.
        /// </summary>
        const string _fieldDevider = "#*F*#";
        const string _arrayDevider = "%*A*%";
        const string _insideDevider1 = "&*I1*&";

        /// <summary>
        /// Type of DTM draw
        /// </summary>
        public DrawType DrawTypeValue;

        /// <summary>
        /// DTM triangles
        /// </summary>
        public Dictionary<int, TriangleDtm> Triangles;

        /// <summary>
        /// DTM vertices
        /// </summary>
        public Dictionary<int, Point3d> Vertices;

        /// <summary>
        /// Array of DTM edges
        /// </summary>
        public EdgeDtm[] EdgesArray;

        /// <summary>
        /// Mesh object
        /// </summary>
        public TriangleNet.Mesh MeshObject;

        /// <summary>
        /// Dictionary containing handles of drawn entities
        /// </summary>
        public Dictionary<int, long> DrawnEntities;

        /// <summary>
        /// Dictionary containing handles of drawn lines
        /// </summary>
        public Dictionary<long, int> DrawnEntitiesLines;

        /// <summary>
        /// Handle of the drawn SubD Mesh
        /// </summary>
        public long DMeshHandle;

        /// <summary>
        /// List containing handles of the isolines
        /// </summary>
        public List<long> IsolinesHandleList;

        /// <summary>
        /// Name of the DTM object
        /// </summary>
        public string Name;

        /// <summary>
        /// Written and read back with the invariant culture.
        /// </summary>
        public double MaxBreaklineLength;

        /// <summary>
        /// Serialized text. ConvertToString overwrites it, and ConvertFromString expects it to be
        /// set in that same layout.
        /// </summary>
        public string Data;

        #endregion

        #region ConvertToString

        /// <summary>
        /// Shared between ConvertToString and ConvertDrawnHandlesToString. The helper appends to
        /// whatever builder ConvertToString created most recently.
        /// </summary>
        private StringBuilder _sb;
        /// <summary>
        /// Builds Data from the current state. An empty or null collection is written as the word
        /// "empty" so its field is never blank.
        /// </summary>
        public void ConvertToString()
        {
            // A fresh builder each call keeps earlier output from leaking into the new Data.
            _sb = new StringBuilder();

            // DrawType
            _sb.Append((int)DrawTypeValue);
            // Field 0 is the enum's integer value, so ConvertFromString can cast it straight back.
            _sb.Append(_fieldDevider);

            // Triangles
            if (Triangles != null && Triangles.Count > 0)
            {
                // Each triangle becomes key, P0, P1, P2. For example, key 5 with indices 1, 2, 3
                // gives "5&*I1*&1&*I1*&2&*I1*&3%*A*%". Only vertex indices are stored, and the
                // reader restores the points from Vertices.
                foreach (KeyValuePair<int, TriangleDtm> tri in Triangles)
                {
                    _sb.Append(tri.Key);
                    _sb.Append(_insideDevider1);

                    _sb.Append(tri.Value.P0);
                    _sb.Append(_insideDevider1);

                    _sb.Append(tri.Value.P1);
                    _sb.Append(_insideDevider1);

                    _sb.Append(tri.Value.P2);
                    _sb.Append(_arrayDevider);
                }
            }
            else
            {
                _sb.Append("empty");
            }
            _sb.Append(_fieldDevider);


            // Vertices
            if (Vertices != null && Vertices.Count > 0)
            {
                // Each vertex becomes key, X, Y, Z, formatted with "0.0000". The reader accepts
                // either a comma or a dot as the decimal separator.
                foreach (KeyValuePair<int, Point3d> v in Vertices)
                {
                    _sb.Append(v.Key);
                    _sb.Append(_insideDevider1);

                    _sb.Append(DoubleHelper.ToStringInvariant(v.Value.X, "0.0000"));
                    _sb.Append(_insideDevider1);

                    _sb.Append(DoubleHelper.ToStringInvariant(v.Value.Y, "0.0000"));
                    _sb.Append(_insideDevider1);

                    _sb.Append(DoubleHelper.ToStringInvariant(v.Value.Z, "0.0000"));
                    _sb.Append(_arrayDevider);
                }
            }
            else
            {
                _sb.Append("empty");
            }
            _sb.Append(_fieldDevider);


            // Edges
            if (EdgesArray != null && EdgesArray.Length > 0)
            {
                // Edges store only their two vertex indices, kept in array order. The reader
                // rebuilds the points from Vertices.
                foreach (EdgeDtm e in EdgesArray)
                {
                    _sb.Append(e.P1);
                    _sb.Append(_insideDevider1);

                    _sb.Append(e.P2);
                    _sb.Append(_arrayDevider);
                }
            }
            else
            {
                _sb.Append("empty");
            }
            _sb.Append(_fieldDevider);

            // Name
            _sb.Append(Name);
            // A null Name appends nothing, so it reads back as an empty string.
            _sb.Append(_fieldDevider);

            // Max breakline length
            _sb.Append(MaxBreaklineLength.ToString(CultureInfo.InvariantCulture));
            // This divider always ends field 5, so the split yields a seventh field even when the
            // handle section is empty.
            _sb.Append(_fieldDevider);

            // Entities handles
            ConvertDrawnHandlesToString();

            // Cast to string
            Data = _sb.ToString();
        }

        /// <summary>
        /// Writes field 6 in a layout chosen by DrawTypeValue: pairs for Lines, Faces and
        /// PolyFaceMesh, one number for SubDMesh, a plain list for Isolines, and nothing for the
        /// other types.
        /// </summary>
        private void ConvertDrawnHandlesToString()
        {
            switch (DrawTypeValue)
            {
                case DrawType.None:
                    break;
                case DrawType.Lines:

                    // A null dictionary leaves field 6 empty, and the reader then builds an empty
                    // dictionary.
                    if (DrawnEntitiesLines == null)
                    {
                        break;
                    }

                    // Lines entries are written as handle then line index, the reverse of the
                    // Faces order below. ConvertDrawnHandlesFromString reads each type in its
                    // matching order.
                    foreach (KeyValuePair<long, int> e in DrawnEntitiesLines)
                    {
                        _sb.Append(e.Key);
                        _sb.Append(_insideDevider1);

                        _sb.Append(e.Value);
                        _sb.Append(_arrayDevider);
                    }

                    break;
                case DrawType.Faces:
                case DrawType.PolyFaceMesh:

                    if (DrawnEntities == null)
                    {
                        break;
                    }

                    foreach (KeyValuePair<int, long> e in DrawnEntities)
                    {
                        _sb.Append(e.Key);
                        _sb.Append(_insideDevider1);

                        _sb.Append(e.Value);
                        _sb.Append(_arrayDevider);
                    }

                    break;
                case DrawType.SubDMesh:
                    // A single value with no array divider; the reader parses the whole field as
                    // one long.
                    _sb.Append(DMeshHandle);
                    break;
                case DrawType.ConvexHull:
                    break;
                case DrawType.Grid:
                    break;
                case DrawType.Isolines:

                    if (IsolinesHandleList == null)
                    {
                        break;
                    }

                    // Isolines entries hold only a handle, and the list order is kept on reading.
                    foreach (long i in IsolinesHandleList)
                    {
                        _sb.Append(i);
                        _sb.Append(_arrayDevider);
                    }

                    break;
            }
        }

        #endregion

        #region ConvertFromString

        /// <summary>
        /// Rebuilds every serialized member from Data. Fewer than six fields throws
        /// IndexOutOfRangeException. A bad number throws FormatException, which arrives wrapped in
        /// an AggregateException when it occurs inside Parallel.ForEach.
        /// </summary>
        public void ConvertFromString()
        {            
            // StringSplitOptions.None keeps empty fields, so each field keeps its position; an
            // empty Name is still field 4.
            string[] splitData = Data.Split(new string[] { _fieldDevider }, StringSplitOptions.None);

            // DrawType
            DrawTypeValue = (DrawType)int.Parse(splitData[0]);


            // Vertices
            Vertices = new Dictionary<int, Point3d>();
            // Field 2 (vertices) is read before field 1 (triangles) because the triangle and edge
            // code looks up points in Vertices.
            string[] splitVertices = splitData[2].Split(new string[] { _arrayDevider }, StringSplitOptions.RemoveEmptyEntries);
            // After RemoveEmptyEntries, a field written as "empty" splits to exactly one element,
            // "empty". Any other result is parsed as entries.
            if (!splitVertices.Length.Equals(1) || !splitVertices[0].Equals("empty"))
            {
                ConcurrentDictionary<int, Point3d> vertices = new ConcurrentDictionary<int, Point3d>();

                // Runs on several threads at once, so results go into a ConcurrentDictionary. A
                // duplicate key keeps whichever write lands last, and that order is not fixed.
                Action<string> vertexAction = vertexTemp =>
                {
                    string[] vertexValue = vertexTemp.Split(new string[] { _insideDevider1 }, StringSplitOptions.RemoveEmptyEntries);

                    // Replacing commas lets coordinates written with either decimal separator
                    // parse under the invariant culture.
                    string xCoords = vertexValue[1].Replace(',', '.');
                    string yCoords = vertexValue[2].Replace(',', '.');
                    string zCoords = vertexValue[3].Replace(',', '.');


                    Point3d point = new Point3d(
                    double.Parse(xCoords, CultureInfo.InvariantCulture),
                    double.Parse(yCoords, CultureInfo.InvariantCulture),
                    double.Parse(zCoords, CultureInfo.InvariantCulture));

                    int key = int.Parse(vertexValue[0]);

                    vertices[key] = point;
                };

                Parallel.ForEach(splitVertices, vertexAction);

                // Copies the results into a plain Dictionary, the type the public field declares.
                Vertices = vertices.ToDictionary(x => x.Key, x => x.Value);
            }

            // Triangles
            Triangles = new Dictionary<int, TriangleDtm>();
            string[] splitTriangles = splitData[1].Split(new string[] { _arrayDevider }, StringSplitOptions.RemoveEmptyEntries);
            if (!splitTriangles.Length.Equals(1) || !splitTriangles[0].Equals("empty"))
            {
                ConcurrentDictionary<int, TriangleDtm> triangles = new ConcurrentDictionary<int, TriangleDtm>();

                Action<string> triangleAction = triangleTemp =>
                {
                    string[] triValue = triangleTemp.Split(new string[] { _insideDevider1 }, StringSplitOptions.RemoveEmptyEntries);
                    int triKey = int.Parse(triValue[0]);
                    int p0 = int.Parse(triValue[1]);
                    int p1 = int.Parse(triValue[2]);
                    int p2 = int.Parse(triValue[3]);
                    TriangleDtm tri = new TriangleDtm(p0, p1, p2);

                    // Concurrent threads only read Vertices here. An index that has no vertex
                    // throws KeyNotFoundException.
                    tri.Point0 = Vertices[p0];
                    tri.Point1 = Vertices[p1];
                    tri.Point2 = Vertices[p2];

                    triangles[triKey] = tri;
                };

                Parallel.ForEach(splitTriangles, triangleAction);

                Triangles = triangles.ToDictionary(x => x.Key, x => x.Value);
            }

            // Edges
            List<EdgeDtm> edgesList = new List<EdgeDtm>();
            // Edges are parsed one after another, so EdgesArray keeps the written order.
            string[] splitEdges = splitData[3].Split(new string[] { _arrayDevider }, StringSplitOptions.RemoveEmptyEntries);
            if (!splitEdges.Length.Equals(1) || !splitEdges[0].Equals("empty"))
            {
                foreach (string edgeTemp in splitEdges)
                {
                    string[] edgeValue = edgeTemp.Split(new string[] { _insideDevider1 }, StringSplitOptions.RemoveEmptyEntries);
                    int p1 = int.Parse(edgeValue[0]);
                    int p2 = int.Parse(edgeValue[1]);

                    EdgeDtm edge = new EdgeDtm(Vertices[p1], Vertices[p2], p1, p2);
                    edgesList.Add(edge);
                }

                // Assigned only when edges were present. For an "empty" field, EdgesArray is left
                // unchanged.
                EdgesArray = edgesList.ToArray();
            }


            // Name
            Name = splitData[4];


            // Max breakline length
            MaxBreaklineLength = DoubleHelper.ParseInvariantDouble(splitData[5]);

            // Entities handles
            if (splitData.Length > 6)
            {
                // Output from ConvertToString always has this field, though it may be an empty
                // string.
                ConvertDrawnHandlesFromString(splitData[6]);
            }
        }

        /// <summary>
        /// Depends on DrawTypeValue, which ConvertFromString has already set from field 0.
        /// </summary>
        private void ConvertDrawnHandlesFromString(string s)
        {
            switch (DrawTypeValue)
            {
                case DrawType.None:
                    break;
                case DrawType.Lines:

                    ConcurrentDictionary<long, int> entityLinesTemp = new ConcurrentDictionary<long, int>();

                    // An empty field splits to no entries, which leaves an empty dictionary.
                    string[] splitEntityLines = s.Split(new string[] { _arrayDevider }, StringSplitOptions.RemoveEmptyEntries);

                    Parallel.ForEach(splitEntityLines, lineTemp =>
                    {
                        string[] entityValue = lineTemp.Split(new string[] { _insideDevider1 }, StringSplitOptions.RemoveEmptyEntries);
                        long id = long.Parse(entityValue[0]);
                        int lineIndex = int.Parse(entityValue[1]);

                        entityLinesTemp[id] = lineIndex;
                    });

                    DrawnEntitiesLines = entityLinesTemp.ToDictionary(x => x.Key, x => x.Value);

                    break;
                case DrawType.Faces:
                case DrawType.PolyFaceMesh:

                    ConcurrentDictionary<int, long> entitiesTemp = new ConcurrentDictionary<int, long>();

                    string[] splitEntities = s.Split(new string[] { _arrayDevider }, StringSplitOptions.RemoveEmptyEntries);

                    Parallel.ForEach(splitEntities, entityTemp =>
                    {
                        string[] entityValue = entityTemp.Split(new string[] { _insideDevider1 }, StringSplitOptions.RemoveEmptyEntries);
                        int key = int.Parse(entityValue[0]);
                        long id = long.Parse(entityValue[1]);

                        entitiesTemp[key] = id;
                    });

                    DrawnEntities = entitiesTemp.ToDictionary(x => x.Key, x => x.Value);

                    break;
                case DrawType.SubDMesh:
                    // Parses the whole field. An empty string would throw, but ConvertToString
                    // always writes DMeshHandle for this type.
                    DMeshHandle = long.Parse(s);
                    break;
                case DrawType.ConvexHull:
                    break;
                case DrawType.Grid:
                    break;
                case DrawType.Isolines:
                    // A new list replaces any earlier one, even when the field holds no handles.
                    IsolinesHandleList = new List<long>();
                    string[] splitEntityLinesIsolines = s.Split(new string[] { _arrayDevider }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string line in splitEntityLinesIsolines)
                    {
                        long id = long.Parse(line);
                        IsolinesHandleList.Add(id);                     
                    }

                    break;
            }
        }

        #endregion
    }
}
