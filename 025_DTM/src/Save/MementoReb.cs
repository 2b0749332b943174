/*
 * Reads and writes the REB text format, made of fixed-column records keyed by a two-character
 * code: 45 holds point coordinates, 49 line segments between point numbers, 58 triangles, and 99
 * is written last. Export runs PrepareSettings first, which computes the 57 values and shows a
 * dialog. ConvertToReb then collects 45 and 49 records through a Writer45 and a Writer49 that
 * share point numbering, buffers 58 records separately, and writes the header, 45, 49 and 58
 * blocks in that order. Import parses records into one MementoRebData per horizon code, then
 * renumbers each horizon's vertices from zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Autodesk.AutoCAD.Geometry;

namespace DTM.Save
{
    /// <summary>
    /// Holds one imported horizon: vertices and triangles keyed by point number, plus boundary and
    /// breakline segments that refer to the same point numbers.
    /// </summary>
    public class MementoRebData
    {
        public Dictionary<int, Point3d> Vertices;
        public Dictionary<int, TriangleDtm> Triangles;
        public List<DTM.LineDTM> Breaklines { get; } = new List<DTM.LineDTM>();
        public List<DTM.LineDTM> Boundaries { get; } = new List<DTM.LineDTM>();
        public string Name;

        /// <summary>
        /// Renumbers vertices 0..n-1 in the dictionary's enumeration order and rewrites every
        /// triangle, breakline and boundary index through the same map, changing those objects in
        /// place. For vertex keys 917, -42, 5 the map is 917→0, -42→1, 5→2, so a triangle (5, 917,
        /// -42) becomes (2, 0, 1). An index missing from Vertices throws KeyNotFoundException,
        /// leaving earlier rewrites done and Vertices unchanged.
        /// </summary>
        public void NormalizeData()
        {
            var v = 0;
            var newVertices = new Dictionary<int, Point3d>();
            var conversions = new Dictionary<int, int>();
            
            foreach (var point in Vertices)
            {
                newVertices.Add(v, point.Value);
                conversions.Add(point.Key, v);
                v++;
            }

            foreach (var triangle in Triangles)
            {
                triangle.Value.P0 = conversions[triangle.Value.P0];
                triangle.Value.P1 = conversions[triangle.Value.P1];
                triangle.Value.P2 = conversions[triangle.Value.P2];
            }

            foreach (var data in Breaklines)
            {
                data.P1 = conversions[data.P1];
                data.P2 = conversions[data.P2];
            }
            foreach (var data in Boundaries)
            {
                data.P1 = conversions[data.P1];
                data.P2 = conversions[data.P2];
            }

            Vertices = newVertices;
        }
    }

    public class MementoReb
    {
        public List<MementoRebData> MementoRebDataList;

        /// <summary>
        /// Returns the spread between the lowest and highest Z over all objects that have vertices.
        /// Objects with null or empty Vertices are ignored, and with none left the result is 0.
        /// Example: one object with Z 10..15 and another with Z 8..12 give 15 − 8 = 7.
        /// </summary>
        private static double FindZOffset(IEnumerable<DtmObject> list)
        {
            IEnumerable<double> coll = list.Where(x => x.Vertices?.Any() ?? false).Select(
                x => x.Vertices.Min(y => y.Value.Z));
            var min = coll.Any() ? coll.Min() : 0;
            coll = list.Where(x => x.Vertices?.Any() ?? false).Select(
                x => x.Vertices.Max(y => y.Value.Z));
            var max = coll.Any() ? coll.Max() : 0;
            return max - min;
        }

        /// <summary>
        /// Returns the squared planar distance, not the distance; findXYOffset compares squares and
        /// takes the root once at the end. For (0,0) and (3,4) it returns 25.
        /// </summary>
        private static double getLength(double x1, double x2, double y1, double y2)
        {
            var dx = x1 - x2;
            var dy = y1 - y2;
            return dx*dx + dy*dy;
        }

        /// <summary>
        /// Finds the longest planar triangle edge across all objects. Each corner is looked up in
        /// every object's vertices, so a triangle may use points held by another object. Triangles
        /// with a corner that is not found are skipped, and afterwards a message box shows the key
        /// of the first such triangle. Example: corners (0,0), (3,0), (0,4) give squared edges 9,
        /// 16 and 25, so the result is 5.
        /// </summary>
        private static double findXYOffset(IEnumerable<DtmObject> list)
        {
            // -1 means no edge has been measured yet; if it is still -1 at the return, because no
            // object has triangles, the result is 0.
            double vm = -1;
            // Returns the vertex from the first object, in list order, whose Vertices contains the
            // id, or null when none does.
            Func<int, Point3d?> GetVertex = (id) =>
            {
                foreach (var obj in list)
                {
                    if (obj.Vertices.ContainsKey(id))
                        return obj.Vertices[id];
                }
                return null;
            };
            var isSuccess = true;
            int errId = 0;

            foreach (var obj in list)
            {
                if (obj.Triangles == null || !obj.Triangles.Any())
                    continue;
                foreach (var t in obj.Triangles)
                {
                    var v0 = GetVertex(t.Value.P0);
                    var v1 = GetVertex(t.Value.P1);
                    var v2 = GetVertex(t.Value.P2);
                    if (!v0.HasValue || !v1.HasValue || !v2.HasValue)
                    {
                        // Only the first failing triangle's key is kept for the message.
                        if (isSuccess) errId = t.Key;
                        isSuccess = false;
                        continue;
                    }
                    var vt0 = v0.Value;
                    var vt1 = v1.Value;
                    var vt2 = v2.Value;
                    var l1 = getLength(vt0.X, vt1.X, vt0.Y, vt1.Y);
                    var l2 = getLength(vt0.X, vt2.X, vt0.Y, vt2.Y);
                    var l3 = getLength(vt2.X, vt1.X, vt2.Y, vt1.Y);
                    // l becomes the largest of the three squared edges.
                    var l = l1;
                    if (l2 > l1) l = l2;
                    if (l < l3) l = l3;
                    if (vm < l) vm = l;
                    if (vm < 0) vm = l;
                }
            }

            if (!isSuccess)
            {
                var mes =  $"One or more vertices not found! First of them: {errId}";
                System.Windows.Forms.MessageBox.Show( mes, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            return Math.Sqrt(vm >= 0 ? vm : 0);
        }

        /// <summary>
        /// Builds default export settings: the Z spread and longest edge for the 57 record, and one
        /// exported horizon per object with its trimmed name and a 1-based export name ("1", "2",
        /// ...). The settings are then edited in a modal SaveREB dialog. Null is returned when the
        /// dialog does not end with OK, and ConvertToReb then has no settings to use.
        /// </summary>
        public static RebExportSettings PrepareSettings(List<DtmObject> dtmList)
        {
            var settings = new RebExportSettings();
            settings.KWZ = FindZOffset(dtmList);
            settings.KWXY = findXYOffset(dtmList);
            for (int i = 0; i < dtmList.Count; i++)
            {
                var r = new RebHorizont()
                {
                    ShouldExport = true,
                    Name = dtmList[i].Name.Trim(),
                    ExportName = (i+1).ToString().Trim()
                };
                settings.Horizonts.Add(r);
            }

            var window = new DTM.Views.SaveREB(settings);
            var proceed = window.ShowDialog() == System.Windows.Forms.DialogResult.OK;

            if (!proceed)
                return null;
            return settings;
        }

        /// <summary>
        /// Writes the REB file. Header records 00, 57 and 59 go straight to the main buffer. Per
        /// object, 45 vertices go to writ45, 49 lines to writ49 and 58 triangles to a second
        /// buffer. The 45, 49 and 58 blocks are then appended in that order, which ConvertFromReb
        /// needs because it resolves 49 and 58 point numbers against points read earlier. Only at
        /// the end is the buffer copied to disk.
        /// </summary>
        public void ConvertToReb(string filePath, List<DtmObject> dtmList, RebExportSettings settings)
        {
            // writ49 holds a reference to writ45 and adds points to it for line vertices it cannot
            // find, so both must stay alive until their streams are read below.
            using (var writ45 = new Writer45())
            {
                using (var writ49 = new Writer49(writ45))
                {
                    using (var ms = new MemoryStream())
                    {
                        using (var ms58 = new MemoryStream())
                        {
                            TextWriter memWriter = new StreamWriter(ms, Encoding.UTF8);
                            TextWriter mem58Writer = new StreamWriter(ms58, Encoding.UTF8);

                            var validPoints = new List<Point3d>();

                            if (settings.Export00)
                            {
                                var s = "00 " + settings.Value00;
                                memWriter.WriteLine(s);
                            }
                            if (settings.Export57)
                            {
                                var s1 = "57".PadRight(24);
                                // XY value in thousandths, truncated toward zero and right-aligned
                                // in 6 characters: 12.3456 becomes 12345, written as " 12345".
                                var s2 = ((int)(settings.KWXY * 1000)).ToString().PadLeft(6);
                                // The second PadLeft makes the Z field 10 wide: 4.5 becomes 4500,
                                // right-aligned in 10 characters. Together with the 24-character
                                // code field, the line is 40 characters long.
                                var s3 = ((int)(settings.KWZ * 1000)).ToString().PadLeft(6).PadLeft(10);
                                var s = s1 + s2 + s3;
                                memWriter.WriteLine(s);
                            }

                            if (settings.Export59)
                            {
                                foreach (var position in settings.Positions)
                                {
                                    // Each 59 line holds the code, the position text right-aligned
                                    // in 7, 31 spaces, the first output name in 2, 9 spaces, the
                                    // second output name in 2 and 9 spaces; null names become
                                    // blanks.
                                    memWriter.Write("59" + position.Text.PadLeft(7, ' '));
                                    memWriter.Write(string.Join("", Enumerable.Repeat(' ', 31)));
                                    memWriter.Write((position.OutputName1 ?? "").PadLeft(2, ' '));
                                    memWriter.Write(string.Join("", Enumerable.Repeat(' ', 9)));
                                    memWriter.Write((position.OutputName2 ?? "").PadLeft(2, ' '));
                                    memWriter.Write(string.Join("", Enumerable.Repeat(' ', 9)));
                                    memWriter.WriteLine();
                                }
                            }

                            // Accumulates over all objects, so once any object has written
                            // vertices it stays non-empty and enables 49 output for every later
                            // object as well.
                            var newDict = new Dictionary<int, Point3d>();
                            foreach (var dtmObject in dtmList)
                            {
                                // Rebuilt for each object; the 58 records below take their corner
                                // numbers from it, as positions in validPoints.
                                var indexMap = new Dictionary<int, int>(); //Совпадения номеров точек в имеющемся списке и старом

                                if (settings.Export45 && dtmObject.Vertices != null)
                                {
                                    foreach (var vertex in dtmObject.Vertices)
                                    {
                                        // Linear search for an exactly equal point already written
                                        // by this or an earlier object. When one is found, the
                                        // vertex reuses that position and nothing new is written,
                                        // so points shared between horizons appear once in the 45
                                        // block.
                                        var existingIndex = 0;
                                        foreach (var point in validPoints)
                                        {
                                            if (vertex.Value == point)
                                            {
                                                indexMap.Add(vertex.Key, existingIndex);
                                                break;
                                            }
                                            existingIndex++;
                                        }
                                        // The loop ran to the end without a match, so
                                        // existingIndex equals the count and becomes the new
                                        // point's position.
                                        if (existingIndex == validPoints.Count)
                                        {
                                            indexMap.Add(vertex.Key, existingIndex);
                                            validPoints.Add(vertex.Value);
                                            newDict.Add(existingIndex, vertex.Value);
                                            // Coordinates are passed Y first, the same order
                                            // Writer49.getPointIndex uses.
                                            writ45.Add(vertex.Value.Y, vertex.Value.X, vertex.Value.Z);
                                        }
                                    }
                                }

                                if (settings.Export49 && newDict.Any())
                                {
                                    var s = settings.GetExportHorizontName(dtmObject.Name);

                                    if (dtmObject.InnerBoundaryList != null)
                                    {
                                        foreach (var vr in dtmObject.InnerBoundaryList)
                                            writ49.AddLine2(DA49LineType.Boundary, s, vr);
                                    }

                                    if (dtmObject.OuterBoundaryList != null)
                                    {
                                        foreach (var vr in dtmObject.OuterBoundaryList)
                                            writ49.AddLine2(DA49LineType.Boundary, s, vr);
                                    }

                                    // Breaklines are passed as separate segments and get one 49
                                    // record each, while the boundaries above are written as
                                    // connected polylines.
                                    if (dtmObject.SelectedBreaklinesList != null)
                                        writ49.AddLine3(DA49LineType.Breakline, s, dtmObject.SelectedBreaklinesList);
                                }

                                if (settings.Export58)
                                {
                                    // First throws InvalidOperationException when no horizon has
                                    // exactly this object's name.
                                    var h = settings.Horizonts.First(x => x.Name == dtmObject.Name);
                                    // Triangles are written only together with vertices, because
                                    // their corner numbers come from indexMap, which is filled
                                    // only under Export45.
                                    if (h.ShouldExport && settings.Export45 && dtmObject.Triangles != null)
                                    {
                                        // Triangle numbers restart at 1 for each object.
                                        var j = 1;
                                        foreach (var d in dtmObject.Triangles)
                                        {
                                            // The horizon field is exactly two characters: "3"
                                            // becomes " 3" and "123" becomes "12".
                                            var t3 = h.ExportName.PadLeft(2).Substring(0, 2);
                                            var t4 = j.ToString();
                                            var s1 = indexMap[d.Value.P0].ToString();
                                            var s2 = indexMap[d.Value.P1].ToString();
                                            var s3 = indexMap[d.Value.P2].ToString();
                                            // Columns: code at 0-1, horizon at 7-8, triangle
                                            // number at 16-19, and three corners in 7-wide fields
                                            // ending at 29, 39 and 49. These are the offsets
                                            // ConvertFromReb reads.
                                            var s = $"58     {t3,2}       {t4,4}   {s1,7}   {s2,7}   {s3,7}";
                                            mem58Writer.WriteLine(s);
                                            j++;
                                        }
                                    }
                                }
                            }

                            // Written without a newline. It ends up last in the file because the
                            // 58 buffer is appended after the 45 and 49 blocks.
                            if (settings.Export99)
                                mem58Writer.Write("99");

                            // Both streams are rewound only after every record has been added.
                            var ms45 = writ45.GetStream();
                            ms45.Seek(0, SeekOrigin.Begin);
                            var ms49 = writ49.GetStream();
                            ms49.Seek(0, SeekOrigin.Begin);
                            // пишем 45
                            using (TextReader reader45 = new StreamReader(ms45, Encoding.UTF8))
                            {
                                string line;
                                while ((line = reader45.ReadLine()) != null)
                                    memWriter.WriteLine(line);
                            }

                            // пишем 49
                            using (var tr = new StreamReader(ms49, Encoding.UTF8))
                            {
                                string lin;
                                while ((lin = tr.ReadLine()) != null)
                                    memWriter.WriteLine(lin);
                            }

                            // Flushed before seeking, so the StreamWriter's buffered 58 text is in
                            // ms58 when it is read.
                            mem58Writer.Flush();
                            ms58.Seek(0, SeekOrigin.Begin);
                            // пишем 58
                            using (var tr = new StreamReader(ms58, Encoding.UTF8))
                            {
                                string lin;
                                while ((lin = tr.ReadLine()) != null)
                                    memWriter.WriteLine(lin);
                            }

                            // Flushed so all text copied in from the other streams is in ms before
                            // ms is copied to the file.
                            memWriter.Flush();
                            ms.Seek(0, SeekOrigin.Begin);

                            try
                            {
                                // FileMode.Truncate throws for a missing file, so an empty file is
                                // created first.
                                if(!File.Exists(filePath))
                                    File.WriteAllText(filePath, "");

                                using (FileStream fs = new FileStream(filePath, FileMode.Truncate, FileAccess.Write))
                                {
                                    ms.CopyTo(fs);
                                }
                            }
                            catch (Exception e)
                            {
                                // Write failures are shown in a message box and not rethrown.
                                var s = $"Error saving REB to file!\n{e.Message}";
                                System.Windows.Forms.MessageBox.Show(s);
                            }

                            // Disposing the StreamWriter also disposes ms, which the enclosing
                            // using disposes again.
                            memWriter.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parsing state shared by ConvertFromReb and AddVertices: pointList holds every 45 point
        /// under its hashed point number, and dataDictionary holds one MementoRebData per
        /// two-character horizon code.
        /// </summary>
        struct ParseState
        {
            public Dictionary<string, MementoRebData> dataDictionary;
            public Dictionary<int, Point3d> pointList;
        }

        /// <summary>
        /// Copies the points a 49 or 58 record refers to from the global point list into that
        /// horizon's vertices, once per point number. A number with no earlier 45 record throws
        /// KeyNotFoundException, so 45 records must come before the records that use them.
        /// </summary>
        private static void AddVertices(string name, int[] points, ref ParseState state)
        {
            var currData = state.dataDictionary[name];
            foreach (var pointId in points)
                if (!currData.Vertices.ContainsKey(pointId))
                    currData.Vertices.Add(pointId, state.pointList[pointId]);
        }

        /// <summary>
        /// Reads an REB file line by line and dispatches on the first two characters; lines with
        /// any other code are skipped, and a non-empty line shorter than two characters throws.
        /// Point numbers are taken as text, trimmed and turned into int keys with GetHashCode, the
        /// same way for 45, 49 and 58, so within a run the keys match across records.
        /// </summary>
        public void ConvertFromReb(string filePath)
        {

            using (var f = new StreamReader(filePath))
            {
                string line;
                var state = new ParseState
                {
                    pointList = new Dictionary<int, Point3d>(),
                    dataDictionary = new Dictionary<string, MementoRebData>(),
                };
                while ((line = f.ReadLine()) != null)
                {
                    if (line == "")
                        continue;
                    var id = line.Substring(0, 2);

                    if (id == "45")
                    {
                        /*
#1 (1-2)  - Идентификация типа записи = "45"
#2 (3-11) - Номер точки
#3 (12-20) - Пространстыное ДМ2 или пространственное проектное положение 1-го или единственного пикета
#4 (21-30) - Пространстыное ДМ1 или пространственное проектное положение 1-го или единственного пикета
#5 (31-40) - Высотное ДМ3 или высотное проектное положение 1-го или единственного пикета
#6 (41) - Значение " " (ноль)
#7 (42-49) - Номер точки исходного имеющегося списка
#8 (50-60) - Пространстыное ДМ2 или пространственное проектное положение 2-го пикета
#9 (61-70) - Пространстыное ДМ1 или пространственное проектное положение 2-го пикета
#10 (71-80) - Высотное ДМ3 или высотное проектное положение 2-го пикета
#11 (81-127) - Значение " " 
                        */
                        var pointNum1 = line.Substring(2, 7).Trim().GetHashCode();
                        // Fields hold integers in thousandths: "    123456" becomes 123.456.
                        // long.Parse accepts the leading spaces of right-aligned fields.
                        var x1 = (long.Parse(line.Substring(10, 10))) / 1000.0;
                        var y1 = (long.Parse(line.Substring(20, 10))) / 1000.0;
                        var z1 = (long.Parse(line.Substring(30, 10))) / 1000.0;
                        // The first coordinate field goes into Point3d.Y and the second into X,
                        // matching the Y-first order the writer passes to Writer45.Add. A repeated
                        // point number throws ArgumentException from Add.
                        state.pointList.Add(pointNum1, new Point3d(y1, x1, z1));

                        // A second point is read only from lines at least 80 characters long.
                        if (line.Length >= 80)
                        {
                            var pointNum2 = line.Substring(42, 7).Trim().GetHashCode();
                            var x2 = (long.Parse(line.Substring(50, 10))) / 1000.0;
                            var y2 = (long.Parse(line.Substring(60, 10))) / 1000.0;
                            var z2 = (long.Parse(line.Substring(70, 10))) / 1000.0;
                            state.pointList.Add(pointNum2, new Point3d(y2, x2, z2));
                        }

                        /*
#1 (1-2) Идентификация типа записи = "49"
#2 (3)  Значение "2"
#3 (4) Тип линии:2-ГЛ, 3-ОЛ, 4-НЛ, 5-ЛЛ
#4 (5-6) Значение "  " (два пробела)
#5 (7-8) Горизонт построения ТМД – только для З –мерных линий
#6 (9) Значение " " (пробел)
#7 (10-19) Номер точки из первой пары 
#8 (20-29) Номер точки из второй пары 
#9 (30-37) Значение " " (пробелы)
                        */
                    }
                    else if (id == "49")
                    {
                        // Lines too short to hold the second point number are skipped.
                        if (line.Length < 30)
                        {
                            continue;
                        }
                        // Character 4 is the line type. Subtracting 48, the code of '0', turns '1'
                        // into 1, which is read as a boundary; every other type becomes a
                        // breakline.
                        var str = line[4];
                        var point1Str = line.Substring(10, 10);
                        var point2Str = line.Substring(20, 10);
                        var pt1 = point1Str.Trim().GetHashCode();
                        var pt2 = point2Str.Trim().GetHashCode();
                        // Columns 7-8 are the horizon code, which groups records into one
                        // MementoRebData: " 3" gives data named "import 3".
                        var m = line.Substring(7, 2);
                        if (!state.dataDictionary.ContainsKey(m))
                        {
                            var d = new MementoRebData();
                            d.Name = "import" + m;
                            d.Vertices = new Dictionary<int, Point3d>();
                            d.Triangles = new Dictionary<int, TriangleDtm>();
                            state.dataDictionary.Add(m, d);
                        }

                        if (str - 48 == 1)
                            state.dataDictionary[m].Boundaries.Add(new DTM.LineDTM(pt1, pt2));
                        else
                            state.dataDictionary[m].Breaklines.Add(new DTM.LineDTM(pt1, pt2));

                        AddVertices(m, new int[] { pt1, pt2 }, ref state);
                    }
                    else if (id == "58")
                    {
                        var m = line.Substring(7, 2);
                        // Columns 16-19 hold the triangle number, used as the triangle's key; a
                        // number repeated within a horizon throws ArgumentException from Add.
                        var tNum = Int32.Parse(line.Substring(16, 4));
                        var pt1 = line.Substring(20, 10).Trim().GetHashCode();
                        var pt2 = line.Substring(30, 10).Trim().GetHashCode();
                        // The third corner is read up to column 49, or up to the end of a shorter
                        // line: a 47-character line gives Substring(40, 7). A line shorter than 40
                        // characters throws.
                        var sub = line.Length <= 49 ? line.Length - 40 : 10;
                        var pt3 = line.Substring(40, sub).Trim().GetHashCode();
                        if (!state.dataDictionary.ContainsKey(m))
                        {
                            var d = new MementoRebData();
                            d.Name = "import" + m;
                            d.Vertices = new Dictionary<int, Point3d>();
                            d.Triangles = new Dictionary<int, TriangleDtm>();
                            state.dataDictionary.Add(m, d);
                        }

                        var t = new TriangleDtm(pt1, pt2, pt3);
                        // Point0..Point2 hold coordinates copied from the global list, so they
                        // stay valid when NormalizeData later rewrites P0..P2.
                        t.Point0 = state.pointList[pt1];
                        t.Point1 = state.pointList[pt2];
                        t.Point2 = state.pointList[pt3];
                        state.dataDictionary[m].Triangles.Add(tNum, t);

                        AddVertices(m, new int[] { pt1, pt2, pt3 }, ref state);
                    }
                }

                // Horizons come out in the dictionary's enumeration order.
                MementoRebDataList = state.dataDictionary.Values.ToList();
                
                foreach (var data in MementoRebDataList)
                {
                    // Replaces the hashed point numbers with 0-based indices in each horizon.
                    data.NormalizeData();
                }
            }
        }
    }
}
