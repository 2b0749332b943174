// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's DatabaseServices identity and value types: ObjectId, Handle, the id/object
// collections, Extents2d/3d, the enums the code names, event args, HostApplicationServices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The database's entry for one handle: the object living under it.</summary>
    internal sealed class DbSlot
    {
        internal Database Db;
        internal long Handle;
        internal DBObject Obj;
        internal bool Removed;
    }

    public struct ObjectId : IEquatable<ObjectId>, IComparable<ObjectId>
    {
        internal readonly DbSlot Slot;
        internal ObjectId(DbSlot slot) { Slot = slot; }

        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Slot == null;
        public bool IsValid => Slot != null && !Slot.Removed && Slot.Obj != null;
        public bool IsErased => Slot != null && (Slot.Removed || Slot.Obj == null || Slot.Obj.IsErased);
        public Handle Handle => new Handle(Slot?.Handle ?? 0);
        public Database Database => Slot?.Db;

        internal DBObject Object => Slot == null || Slot.Removed ? null : Slot.Obj;

        /// <summary>Opens the object through the database's top transaction.</summary>
        public DBObject GetObject(OpenMode mode) => GetObject(mode, false);
        public DBObject GetObject(OpenMode mode, bool openErased) => GetObject(mode, openErased, false);
        public DBObject GetObject(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (Slot == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId);
            Transaction tr = Slot.Db.TransactionManager.TopTransaction;
            if (tr == null) throw new Runtime.Exception(Runtime.ErrorStatus.NoActiveTransactions);
            return tr.GetObject(this, mode, openErased, forceOpenOnLockedLayer);
        }

        public static bool operator ==(ObjectId a, ObjectId b) => a.Slot == b.Slot;
        public static bool operator !=(ObjectId a, ObjectId b) => a.Slot != b.Slot;
        public bool Equals(ObjectId other) => Slot == other.Slot;
        public override bool Equals(object obj) => obj is ObjectId o && o.Slot == Slot;
        public override int GetHashCode() => Slot == null ? 0 : Slot.Handle.GetHashCode();
        public int CompareTo(ObjectId other) => (Slot?.Handle ?? 0).CompareTo(other.Slot?.Handle ?? 0);
        public override string ToString() => "(" + (Slot?.Handle ?? 0) + ")";
    }

    public struct Handle : IEquatable<Handle>
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public string ConvertToString() => Value.ToString("X");
        public override string ToString() => ConvertToString();
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
        public bool Equals(Handle other) => Value == other.Value;
        public override bool Equals(object obj) => obj is Handle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    public class ObjectIdCollection : Runtime.DisposableWrapper, IList, IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> items = new List<ObjectId>();
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) { items.AddRange(ids); }
        public ObjectIdCollection(IEnumerable<ObjectId> ids) { items.AddRange(ids); }

        public int Count => items.Count;
        public ObjectId this[int index] { get => items[index]; set => items[index] = value; }
        public int Add(ObjectId id) { items.Add(id); return items.Count - 1; }
        public void Remove(ObjectId id) => items.Remove(id);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public bool Contains(ObjectId id) => items.Contains(id);
        public int IndexOf(ObjectId id) => items.IndexOf(id);
        public void Insert(int index, ObjectId id) => items.Insert(index, id);
        public void Clear() => items.Clear();
        public void CopyTo(ObjectId[] array, int index) => items.CopyTo(array, index);
        public IEnumerator<ObjectId> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        object IList.this[int index] { get => items[index]; set => items[index] = (ObjectId)value; }
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        int IList.Add(object value) => Add((ObjectId)value);
        bool IList.Contains(object value) => value is ObjectId id && Contains(id);
        int IList.IndexOf(object value) => value is ObjectId id ? IndexOf(id) : -1;
        void IList.Insert(int index, object value) => Insert(index, (ObjectId)value);
        void IList.Remove(object value) { if (value is ObjectId id) Remove(id); }
        object ICollection.SyncRoot => items;
        bool ICollection.IsSynchronized => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
    }

    public class DBObjectCollection : Runtime.DisposableWrapper, IList, IEnumerable<DBObject>
    {
        private readonly List<DBObject> items = new List<DBObject>();
        public int Count => items.Count;
        public DBObject this[int index] { get => items[index]; set => items[index] = value; }
        public int Add(DBObject obj) { items.Add(obj); return items.Count - 1; }
        public void Remove(DBObject obj) => items.Remove(obj);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public bool Contains(DBObject obj) => items.Contains(obj);
        public int IndexOf(DBObject obj) => items.IndexOf(obj);
        public void Insert(int index, DBObject obj) => items.Insert(index, obj);
        public void Clear() => items.Clear();
        public IEnumerator<DBObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        object IList.this[int index] { get => items[index]; set => items[index] = (DBObject)value; }
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        int IList.Add(object value) => Add((DBObject)value);
        bool IList.Contains(object value) => value is DBObject o && Contains(o);
        int IList.IndexOf(object value) => value is DBObject o ? IndexOf(o) : -1;
        void IList.Insert(int index, object value) => Insert(index, (DBObject)value);
        void IList.Remove(object value) { if (value is DBObject o) Remove(o); }
        object ICollection.SyncRoot => items;
        bool ICollection.IsSynchronized => false;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
    }

    public struct Extents3d
    {
        private readonly bool valid;
        public Extents3d(Point3d min, Point3d max)
        {
            MinPoint = new Point3d(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y), Math.Min(min.Z, max.Z));
            MaxPoint = new Point3d(Math.Max(min.X, max.X), Math.Max(min.Y, max.Y), Math.Max(min.Z, max.Z));
            valid = true;
        }

        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public void AddPoint(Point3d p)
        {
            if (!valid) { this = new Extents3d(p, p); return; }
            this = new Extents3d(new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z)),
                                 new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z)));
        }

        public void AddExtents(Extents3d e)
        {
            if (!e.valid) return;
            AddPoint(e.MinPoint);
            AddPoint(e.MaxPoint);
        }

        public void TransformBy(Matrix3d m)
        {
            Point3d a = MinPoint, b = MaxPoint;
            var r = new Extents3d();
            foreach (double x in new[] { a.X, b.X })
                foreach (double y in new[] { a.Y, b.Y })
                    foreach (double z in new[] { a.Z, b.Z })
                        r.AddPoint(new Point3d(x, y, z).TransformBy(m));
            this = r;
        }

        internal bool IsValid => valid;
        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }

    public struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max)
        {
            MinPoint = new Point2d(Math.Min(min.X, max.X), Math.Min(min.Y, max.Y));
            MaxPoint = new Point2d(Math.Max(min.X, max.X), Math.Max(min.Y, max.Y));
        }

        public Extents2d(double minX, double minY, double maxX, double maxY)
            : this(new Point2d(minX, minY), new Point2d(maxX, maxY)) { }

        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }

    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public enum FileOpenMode { OpenForReadAndReadShare = 1, OpenForReadAndWriteNoShare = 2, OpenForReadAndAllShare = 3, OpenTryForReadShare = 4 }

    public enum DwgVersion { Current = 0, Newest = 0, AC1015 = 23, AC1800 = 25, AC1021 = 27, AC1024 = 29, AC1027 = 31, AC1032 = 33 }

    public enum MeasurementValue { English = 0, Metric = 1 }

    public enum LineWeight
    {
        ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1,
        LineWeight000 = 0, LineWeight005 = 5, LineWeight009 = 9, LineWeight013 = 13, LineWeight015 = 15,
        LineWeight018 = 18, LineWeight020 = 20, LineWeight025 = 25, LineWeight030 = 30, LineWeight035 = 35,
        LineWeight040 = 40, LineWeight050 = 50, LineWeight053 = 53, LineWeight060 = 60, LineWeight070 = 70,
        LineWeight080 = 80, LineWeight090 = 90, LineWeight100 = 100, LineWeight106 = 106, LineWeight120 = 120,
        LineWeight140 = 140, LineWeight158 = 158, LineWeight200 = 200, LineWeight211 = 211
    }

    /// <summary>DXF group codes (numbers as the DXF file format defines them).</summary>
    public enum DxfCode
    {
        Invalid = -9999, XDictionary = -6, PReactors = -5, Operator = -4, XDataStart = -3, FirstEntityId = -2,
        HeaderId = -2, End = -1, Start = 0, Text = 1, XRefPath = 1, ShapeName = 2, BlockName = 2, AttributeTag = 2,
        SymbolTableName = 2, MlineStyleName = 2, SymbolTableRecordName = 2, AttributePrompt = 3, DimStyleName = 3,
        LinetypeProse = 3, TextFontFile = 3, Description = 3, DimPostString = 3, TextBigFontFile = 4,
        DimensionAlternativePrefixSuffix = 4, CLShapeName = 4, SymbolTableRecordComments = 4, Handle = 5,
        DimensionBlock = 5, LinetypeName = 6, DimBlk1 = 6, TextStyleName = 7, DimBlk2 = 7, LayerName = 8,
        CLShapeText = 9, XCoordinate = 10, YCoordinate = 20, ZCoordinate = 30, Elevation = 38, Thickness = 39,
        Real = 40, TxtSize = 40, ViewportHeight = 40, TxtStyleXScale = 41, ViewWidth = 41, ViewportAspect = 41,
        TxtStylePSize = 42, ViewLensLength = 42, ViewFrontClip = 43, ViewBackClip = 44, ShapeXOffset = 44,
        ShapeYOffset = 45, ViewHeight = 45, ShapeScale = 46, PixelScale = 47, LinetypeScale = 48, DashLength = 49,
        MlineOffset = 49, LinetypeElement = 49, Angle = 50, ViewportSnapAngle = 50, ViewportTwist = 51,
        Visibility = 60, LayerLinetype = 61, Color = 62, HasSubentities = 66, ViewportVisibility = 67,
        ViewportActive = 68, ViewportNumber = 69, Int16 = 70, ViewMode = 71, TxtStyleFlags = 71,
        RegAppFlags = 71, CircleSides = 72, LinetypeAlign = 72, ViewportZoom = 73, LinetypePdc = 73,
        ViewportIcon = 74, ViewportSnap = 75, ViewportGrid = 76, ViewportSnapStyle = 77, ViewportSnapPair = 78,
        Int32 = 90, Subclass = 100, EmbeddedObjectStart = 101, ControlString = 102, DimVarHandle = 105,
        UcsOrg = 110, UcsOrientationX = 111, UcsOrientationY = 112, XReal = 140, ViewBrightness = 141,
        ViewContrast = 142, Int64 = 160, XInt16 = 170, NormalX = 210, NormalY = 220, NormalZ = 230,
        XXInt16 = 270, Int8 = 280, RenderMode = 281, Bool = 290, XTextString = 300, BinaryChunk = 310,
        ArbitraryHandle = 320, SoftPointerId = 330, HardPointerId = 340, SoftOwnershipId = 350,
        HardOwnershipId = 360, LineWeight = 370, PlotStyleNameType = 380, PlotStyleNameId = 390,
        ExtendedInt16 = 400, LayoutName = 410, ColorRgb = 420, ColorName = 430, Alpha = 440,
        GradientObjType = 450, GradientPatType = 451, GradientTintType = 452, GradientColCount = 453,
        GradientAngle = 460, GradientShift = 461, GradientTintVal = 462, GradientColVal = 463,
        GradientName = 470, FaceStyleId = 480, EdgeStyleId = 481, Comment = 999,
        ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001, ExtendedDataControlString = 1002,
        ExtendedDataLayerName = 1003, ExtendedDataBinaryChunk = 1004, ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010, ExtendedDataWorldXCoordinate = 1011, ExtendedDataWorldXDisp = 1012,
        ExtendedDataWorldXDir = 1013, ExtendedDataYCoordinate = 1020, ExtendedDataWorldYCoordinate = 1021,
        ExtendedDataWorldYDisp = 1022, ExtendedDataWorldYDir = 1023, ExtendedDataZCoordinate = 1030,
        ExtendedDataWorldZCoordinate = 1031, ExtendedDataWorldZDisp = 1032, ExtendedDataWorldZDir = 1033,
        ExtendedDataReal = 1040, ExtendedDataDist = 1041, ExtendedDataScale = 1042,
        ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071
    }

    /// <summary>Type codes of values handed to and from LISP functions.</summary>
    public enum LispDataType
    {
        None = 5000, Double = 5001, Point2d = 5002, Int16 = 5003, Angle = 5004, Text = 5005, ObjectId = 5006,
        SelectionSet = 5007, Orientation = 5008, Point3d = 5009, Int32 = 5010, Void = 5014, ListBegin = 5016,
        ListEnd = 5017, DottedPair = 5018, Nil = 5019, DxfCode0 = 5020, T_atom = 5021
    }

    public enum Intersect { OnBothOperands = 0, ExtendNone = 0, ExtendThis = 1, ExtendArgument = 2, ExtendBoth = 3 }
    public enum SegmentType { Line = 0, Arc = 1, Coincident = 2, Point = 3, Empty = 4 }
    public enum Poly3dType { SimplePoly = 0, QuadSplinePoly = 1, CubicSplinePoly = 2 }
    public enum Poly2dType { SimplePoly = 0, FitCurvePoly = 1, QuadSplinePoly = 2, CubicSplinePoly = 3 }
    public enum BooleanOperationType { BoolUnite = 0, BoolIntersect = 1, BoolSubtract = 2 }
    public enum FindFileHint { Default = 0, FontFile = 1, CompiledShapeFile = 2, TrueTypeFontFile = 3, EmbeddedImageFile = 4, XRefDrawing = 5, PatternFile = 6, ArxApplication = 7, FontMapFile = 8, UnderlayFile = 9 }
    public enum Visibility { Visible = 0, Invisible = 1 }
    public enum SweepOptionsAlignOption { NoAlignment = 0, AlignSweepEntityToPath = 1, TranslateSweepEntityToPath = 2, TranslatePathToSweepEntity = 3 }

    public enum AttachmentPoint
    {
        TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6,
        BottomLeft = 7, BottomCenter = 8, BottomRight = 9, BaseLeft = 10, BaseCenter = 11, BaseRight = 12,
        BaseAlign = 13, BottomAlign = 14, MiddleAlign = 15, TopAlign = 16, BaseFit = 17, BottomFit = 18,
        MiddleFit = 19, TopFit = 20, BaseMid = 21, BottomMid = 22, MiddleMid = 23, TopMid = 24
    }

    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2, TextAlign = 3, TextMid = 4, TextFit = 5 }
    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }

    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject obj) { DBObject = obj; }
        public DBObject DBObject { get; }
    }

    public class ObjectErasedEventArgs : EventArgs
    {
        public ObjectErasedEventArgs(DBObject obj, bool erased) { DBObject = obj; Erased = erased; }
        public DBObject DBObject { get; }
        public bool Erased { get; }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    /// <summary>Host services: the working database and finding support files on disk.</summary>
    public class HostApplicationServices
    {
        public static HostApplicationServices Current { get; set; } = new HostApplicationServices();
        public static Database WorkingDatabase { get; set; }

        /// <summary>Folders searched after the drawing's own folder: the current folder, the program's folder,
        /// the host's library's (its support files, e.g. acad.lin, also when a test runs the host in-process),
        /// and those listed in the environment variable ACAD (separated by ';').</summary>
        public virtual string FindFile(string fileName, Database database, FindFileHint hint)
        {
            if (string.IsNullOrEmpty(fileName)) throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, "no file name");
            var dirs = new List<string>();
            string dbFile = (database ?? WorkingDatabase)?.Filename;
            if (!string.IsNullOrEmpty(dbFile)) dirs.Add(Path.GetDirectoryName(Path.GetFullPath(dbFile)));
            dirs.Add(Directory.GetCurrentDirectory());
            dirs.Add(AppDomain.CurrentDomain.BaseDirectory);
            dirs.Add(Path.GetDirectoryName(typeof(Database).Assembly.Location));
            string env = Environment.GetEnvironmentVariable("ACAD");
            if (!string.IsNullOrEmpty(env)) dirs.AddRange(env.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            if (Path.IsPathRooted(fileName) && File.Exists(fileName)) return fileName;
            foreach (string d in dirs.Where(Directory.Exists))
            {
                string p = Path.Combine(d, fileName);
                if (File.Exists(p)) return Path.GetFullPath(p);
                // the file system here is case-sensitive: match the name ignoring case
                string hit = Directory.GetFiles(d).FirstOrDefault(f => string.Equals(Path.GetFileName(f), Path.GetFileName(fileName), StringComparison.OrdinalIgnoreCase));
                if (hit != null) return hit;
            }
            throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, fileName);
        }
    }
}
