// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's non-curve entities: DBPoint, DBText, MText, attribute definitions/references,
// BlockReference (block transform, attributes, explode), Hatch (loops, pattern, area), Face, Solid,
// Solid3d (kept as the box it fills), RasterImage/RasterImageDef, PolyFaceMesh and Helix.
// Text extents are estimated from the character count (0.6 × height per character × width factor).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBPoint : Entity
    {
        internal Point3d position;
        internal double thickness;
        internal Vector3d normal = Vector3d.ZAxis;

        public DBPoint() { }
        public DBPoint(Point3d position) { this.position = position; }

        public Point3d Position { get => position; set { Touch(); position = value; } }
        public double Thickness { get => thickness; set { Touch(); thickness = value; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        internal override void DoTransform(Matrix3d m) => position = position.TransformBy(m);
        internal override IEnumerable<Point3d> ExtentPoints() { yield return position; }
    }

    public class DBText : Entity
    {
        internal Point3d position, alignmentPoint;
        internal double height = 2.5, rotation, widthFactor = 1, oblique, thickness;
        internal string textString = "";
        internal TextHorizontalMode horizontalMode = TextHorizontalMode.TextLeft;
        internal TextVerticalMode verticalMode = TextVerticalMode.TextBase;
        internal ObjectId textStyleId;
        internal Vector3d normal = Vector3d.ZAxis;

        public Point3d Position { get => position; set { Touch(); position = value; if (IsLeftBase) alignmentPoint = value; } }
        public double Height { get => height; set { Touch(); height = value; } }
        public double Rotation { get => rotation; set { Touch(); rotation = value; } }
        public double Thickness { get => thickness; set { Touch(); thickness = value; } }
        public string TextString { get => textString; set { Touch(); textString = value ?? ""; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        private bool IsLeftBase => horizontalMode == TextHorizontalMode.TextLeft && verticalMode == TextVerticalMode.TextBase;

        public ObjectId TextStyleId
        {
            get => textStyleId.IsNull && Database != null ? ((TextStyleTable)Database.TextStyleTableId.Object).GetId("Standard") : textStyleId;
            set { Touch(); textStyleId = value; }
        }

        public string TextStyleName => (TextStyleId.Object as TextStyleTableRecord)?.Name ?? "Standard";

        /// <summary>Justification as one value: Base/Bottom/Middle/Top with Left/Center/Right/Align/Mid/Fit.</summary>
        public AttachmentPoint Justify
        {
            get
            {
                string v = verticalMode == TextVerticalMode.TextBase ? "Base" : verticalMode == TextVerticalMode.TextBottom ? "Bottom" : verticalMode == TextVerticalMode.TextVerticalMid ? "Middle" : "Top";
                string h = horizontalMode.ToString().Substring(4);
                return Enum.TryParse(v + h, out AttachmentPoint a) ? a : AttachmentPoint.BaseLeft;
            }
            set
            {
                Touch();
                string n = value.ToString();
                string v = n.StartsWith("Base") ? "Base" : n.StartsWith("Bottom") ? "Bottom" : n.StartsWith("Middle") ? "Middle" : "Top";
                string h = n.Substring(v.Length);
                verticalMode = v == "Base" ? TextVerticalMode.TextBase : v == "Bottom" ? TextVerticalMode.TextBottom : v == "Middle" ? TextVerticalMode.TextVerticalMid : TextVerticalMode.TextTop;
                horizontalMode = (TextHorizontalMode)Enum.Parse(typeof(TextHorizontalMode), "Text" + h);
            }
        }

        internal double TextWidth => textString.Length * height * 0.6 * widthFactor;

        internal override IEnumerable<Point3d> ExtentPoints()
        {
            Vector3d u = new Vector3d(Math.Cos(rotation), Math.Sin(rotation), 0), v = new Vector3d(-Math.Sin(rotation), Math.Cos(rotation), 0);
            yield return position;
            yield return position + u * TextWidth;
            yield return position + v * height;
            yield return position + u * TextWidth + v * height;
        }

        internal override void DoTransform(Matrix3d m)
        {
            Vector3d x = new Vector3d(Math.Cos(rotation), Math.Sin(rotation), 0).TransformBy(m);
            height *= Vector3d.YAxis.TransformBy(m).Length;
            rotation = Math.Atan2(x.Y, x.X);
            position = position.TransformBy(m);
            alignmentPoint = alignmentPoint.TransformBy(m);
        }
    }

    public class AttributeDefinition : DBText
    {
        internal string tag = "", prompt = "";
        internal bool invisible, lockPositionInBlock;

        public AttributeDefinition() { }
        public AttributeDefinition(Point3d position, string text, string tag, string prompt, ObjectId style)
        {
            this.position = alignmentPoint = position; textString = text ?? ""; this.tag = tag ?? ""; this.prompt = prompt ?? ""; textStyleId = style;
        }

        public string Tag { get => tag; set { Touch(); tag = value ?? ""; } }
        public bool Invisible { get => invisible; set { Touch(); invisible = value; } }
        public bool LockPositionInBlock { get => lockPositionInBlock; set { Touch(); lockPositionInBlock = value; } }
    }

    public class AttributeReference : DBText
    {
        internal string tag = "";
        internal bool invisible, lockPositionInBlock;

        public AttributeReference() { }
        public AttributeReference(Point3d position, string text, string tag, ObjectId style)
        {
            this.position = alignmentPoint = position; textString = text ?? ""; this.tag = tag ?? ""; textStyleId = style;
        }

        public string Tag { get => tag; set { Touch(); tag = value ?? ""; } }
        public bool Invisible { get => invisible; set { Touch(); invisible = value; } }
        public bool LockPositionInBlock { get => lockPositionInBlock; set { Touch(); lockPositionInBlock = value; } }

        /// <summary>Takes the definition's text, tag and look, placed by the block transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition attDef, Matrix3d blockTransform)
        {
            Touch();
            tag = attDef.tag; textString = attDef.textString; invisible = attDef.invisible;
            lockPositionInBlock = attDef.lockPositionInBlock;
            position = attDef.position; alignmentPoint = attDef.alignmentPoint; height = attDef.height; rotation = attDef.rotation;
            widthFactor = attDef.widthFactor; oblique = attDef.oblique; horizontalMode = attDef.horizontalMode;
            verticalMode = attDef.verticalMode; textStyleId = attDef.textStyleId;
            attDef.CopyPropsTo(this);
            DoTransform(blockTransform);
        }

        public void SetAttributeFromBlock(Matrix3d blockTransform) => DoTransform(blockTransform);
    }

    /// <summary>The attribute references of one block reference, as ids.</summary>
    public class AttributeCollection : Runtime.RXObject, IEnumerable<ObjectId>
    {
        private readonly BlockReference owner;
        internal AttributeCollection(BlockReference owner) { this.owner = owner; }

        private List<AttributeReference> Live => owner.attributes.Where(a => !a.IsErased).ToList();
        public int Count => Live.Count;
        public ObjectId this[int index] => Live[index].ObjectId;

        public ObjectId AppendAttribute(AttributeReference attributeToAdd)
        {
            if (attributeToAdd == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectPointer);
            owner.Touch();
            owner.attributes.Add(attributeToAdd);
            return owner.Slot == null ? ObjectId.Null : owner.Slot.Db.AddObject(attributeToAdd, owner.ObjectId);
        }

        public IEnumerator<ObjectId> GetEnumerator() => Live.Select(a => a.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockReference : Entity
    {
        internal Point3d position;
        internal double rotation;
        internal Scale3d scaleFactors = new Scale3d(1, 1, 1);
        internal Vector3d normal = Vector3d.ZAxis;
        internal ObjectId blockTableRecord;
        internal List<AttributeReference> attributes = new List<AttributeReference>();

        public BlockReference() { }
        public BlockReference(Point3d position, ObjectId blockTableRecord) { this.position = position; this.blockTableRecord = blockTableRecord; }

        public Point3d Position { get => position; set { Touch(); position = value; } }
        public double Rotation { get => rotation; set { Touch(); rotation = value; } }
        public Scale3d ScaleFactors { get => scaleFactors; set { Touch(); scaleFactors = value; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        public ObjectId BlockTableRecord { get => blockTableRecord; set { Touch(); blockTableRecord = value; } }
        public bool IsDynamicBlock => false;
        public string Name => (blockTableRecord.Object as BlockTableRecord)?.Name ?? "";
        public AttributeCollection AttributeCollection => new AttributeCollection(this);

        internal override IEnumerable<DBObject> SubObjects() => attributes;
        internal override void CopySubObjects() => attributes = attributes.Select(a => (AttributeReference)a.Clone()).ToList();

        /// <summary>Block coordinates to world: scale, rotate about the normal, move to the position (after the block's origin).</summary>
        public Matrix3d BlockTransform
        {
            get
            {
                Point3d origin = (blockTableRecord.Object as BlockTableRecord)?.Origin ?? Point3d.Origin;
                var scale = new Matrix3d(new double[] { scaleFactors.X, 0, 0, 0, 0, scaleFactors.Y, 0, 0, 0, 0, scaleFactors.Z, 0, 0, 0, 0, 1 });
                return Matrix3d.Displacement(position.GetAsVector())
                    * Matrix3d.Rotation(rotation, normal, Point3d.Origin)
                    * scale
                    * Matrix3d.Displacement(origin.GetAsVector().Negate());
            }
        }

        internal override void DoTransform(Matrix3d m)
        {
            Vector3d x = new Vector3d(Math.Cos(rotation), Math.Sin(rotation), 0).TransformBy(m);
            Vector3d y = new Vector3d(-Math.Sin(rotation), Math.Cos(rotation), 0).TransformBy(m);
            double sy = scaleFactors.Y * y.Length * (Mirrors(m) ? -1 : 1);
            scaleFactors = new Scale3d(scaleFactors.X * x.Length, sy, scaleFactors.Z * Vector3d.ZAxis.TransformBy(m).Length);
            rotation = Math.Atan2(x.Y, x.X);
            position = position.TransformBy(m);
            foreach (AttributeReference a in attributes) { a.Touch(); a.DoTransform(m); }
        }

        private static bool Mirrors(Matrix3d m) => Curve.Mirrors(m);

        /// <summary>Copies of the block's entities placed by the block transform (attribute references are left out).</summary>
        internal override void DoExplode(DBObjectCollection entitySet)
        {
            var btr = blockTableRecord.Object as BlockTableRecord ?? throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectId, "no block");
            Matrix3d m = BlockTransform;
            foreach (ObjectId id in btr)
            {
                var e = (Entity)((Entity)id.Object).Clone();
                if (e.layer == "0") e.layer = layer;
                e.DoTransform(m);
                entitySet.Add(e);
            }
        }

        internal override IEnumerable<Point3d> ExtentPoints()
        {
            var pts = new List<Point3d> { position };
            if (blockTableRecord.Object is BlockTableRecord btr)
            {
                Matrix3d m = BlockTransform;
                foreach (ObjectId id in btr)
                    if (id.Object is Entity e && !(e is AttributeDefinition))
                        pts.AddRange(e.ExtentPoints().Select(p => p.TransformBy(m)));
            }
            foreach (AttributeReference a in attributes.Where(a => !a.IsErased && !a.invisible)) pts.AddRange(a.ExtentPoints());
            return pts;
        }

        internal override Seg[] IntersectionSegs()
        {
            var c = new DBObjectCollection();
            try { DoExplode(c); } catch (Runtime.Exception) { }
            return c.Cast<Entity>().SelectMany(e => e.IntersectionSegs()).ToArray();
        }
    }

    public class MText : Entity
    {
        public static readonly string LineBreak = "\\P";

        internal Point3d location;
        internal string contents = "";
        internal double textHeight = 2.5, width, height, rotation, lineSpacingFactor = 1, backgroundScaleFactor = 1.5;
        internal AttachmentPoint attachment = AttachmentPoint.TopLeft;
        internal bool backgroundFill;
        internal ObjectId textStyleId;
        internal Vector3d normal = Vector3d.ZAxis;

        public Point3d Location { get => location; set { Touch(); location = value; } }
        public string Contents { get => contents; set { Touch(); contents = value ?? ""; } }
        public double TextHeight { get => textHeight; set { Touch(); textHeight = value; } }
        public double Width { get => width; set { Touch(); width = value; } }
        public double Height { get => height; set { Touch(); height = value; } }
        public double Rotation { get => rotation; set { Touch(); rotation = value; } }
        public double LineSpacingFactor { get => lineSpacingFactor; set { Touch(); lineSpacingFactor = value; } }
        public bool BackgroundFill { get => backgroundFill; set { Touch(); backgroundFill = value; } }
        public double BackgroundScaleFactor { get => backgroundScaleFactor; set { Touch(); backgroundScaleFactor = value; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        public ObjectId TextStyleId { get => textStyleId; set { Touch(); textStyleId = value; } }
        public Vector3d Direction => new Vector3d(Math.Cos(rotation), Math.Sin(rotation), 0);

        /// <summary>The contents without format codes; paragraph breaks become line breaks.</summary>
        public string Text
        {
            get
            {
                string s = contents.Replace("\\P", "\n").Replace("\\~", " ");
                s = Regex.Replace(s, @"\\[A-Za-z][^;\\{}]*;", "");
                s = Regex.Replace(s, @"\\[LlOoKk]", "");
                s = s.Replace("\\{", "\u0001").Replace("\\}", "\u0002").Replace("{", "").Replace("}", "").Replace("\u0001", "{").Replace("\u0002", "}").Replace("\\\\", "\\");
                return s;
            }
        }

        private string[] Lines => Text.Split('\n');
        public double ActualHeight => textHeight * (Lines.Length + (Lines.Length - 1) * (lineSpacingFactor * 0.667));
        public double ActualWidth => Lines.Max(l => l.Length) * textHeight * 0.6;

        internal override IEnumerable<Point3d> ExtentPoints()
        {
            double w = ActualWidth, h = ActualHeight;
            string n = attachment.ToString();
            double dx = n.EndsWith("Center") ? -w / 2 : n.EndsWith("Right") ? -w : 0;
            double dy = n.StartsWith("Top") ? -h : n.StartsWith("Middle") ? -h / 2 : 0;
            Vector3d u = Direction, v = new Vector3d(-u.Y, u.X, 0);
            Point3d o = location + u * dx + v * dy;
            yield return o;
            yield return o + u * w;
            yield return o + v * h;
            yield return o + u * w + v * h;
        }

        internal override void DoTransform(Matrix3d m)
        {
            Vector3d x = Direction.TransformBy(m);
            double f = Vector3d.YAxis.TransformBy(m).Length;
            textHeight *= f; width *= f; height *= f;
            rotation = Math.Atan2(x.Y, x.X);
            location = location.TransformBy(m);
        }

        internal override void DoExplode(DBObjectCollection entitySet)
        {
            string[] lines = Lines;
            Vector3d u = Direction, v = new Vector3d(-u.Y, u.X, 0);
            for (int i = 0; i < lines.Length; i++)
                entitySet.Add(CopyPropsTo(new DBText { textString = lines[i], height = textHeight, rotation = rotation, position = location - v * (textHeight * (i + 1) * (1 + lineSpacingFactor * 0.667)) }));
        }
    }

    [Flags]
    public enum HatchLoopTypes
    {
        Default = 0, External = 1, Polyline = 2, Derived = 4, Textbox = 8, Outermost = 16, NotClosed = 32,
        SelfIntersecting = 64, TextIsland = 128, Duplicate = 256
    }

    public enum HatchPatternType { UserDefined = 0, PreDefined = 1, CustomDefined = 2 }
    public enum HatchStyle { Normal = 0, Outer = 1, Ignore = 2 }

    public class Hatch : Entity
    {
        internal HatchPatternType patternType = HatchPatternType.PreDefined;
        internal string patternName = "SOLID";
        internal double patternScale = 1, patternAngle, patternSpace = 1, elevation;
        internal bool patternDouble, associative, evaluated;
        internal HatchStyle hatchStyle = HatchStyle.Normal;
        internal Vector3d normal = Vector3d.ZAxis;
        internal List<LoopData> loops = new List<LoopData>();

        internal sealed class LoopData
        {
            internal HatchLoopTypes Type;
            internal double[] Xs, Ys, Bulges;
        }

        public string PatternName => patternName;
        public double PatternScale { get => patternScale; set { Touch(); patternScale = value; } }
        public double PatternAngle { get => patternAngle; set { Touch(); patternAngle = value; } }
        public double PatternSpace { get => patternSpace; set { Touch(); patternSpace = value; } }
        public bool PatternDouble { get => patternDouble; set { Touch(); patternDouble = value; } }
        public bool Associative { get => associative; set { Touch(); associative = value; } }
        public double Elevation { get => elevation; set { Touch(); elevation = value; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        public HatchStyle HatchStyle { get => hatchStyle; set { Touch(); hatchStyle = value; } }
        public int NumberOfLoops => loops.Count;

        public void SetHatchPattern(HatchPatternType patType, string patName)
        {
            Touch();
            patternType = patType;
            patternName = patName ?? "";
        }

        /// <summary>A loop from boundary curves (chained end to end in the order given).</summary>
        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds)
        {
            var segs = new List<Seg>();
            foreach (ObjectId id in dbObjIds)
            {
                var e = id.Object as Entity ?? throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "boundary " + id + " is not an entity");
                segs.AddRange(e.IntersectionSegs());
            }
            if (segs.Count == 0) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "empty boundary");
            Touch();
            var full = segs.Count == 1 && segs[0].IsArc && Math.Abs(Math.Abs(segs[0].Sweep) - 2 * Math.PI) < 1e-9
                ? new List<Seg> { segs[0].Sub(0, 0.5), segs[0].Sub(0.5, 1) } : segs;
            loops.Add(new LoopData
            {
                Type = loopType,
                Xs = full.Select(s => s.P0.X).ToArray(), Ys = full.Select(s => s.P0.Y).ToArray(), Bulges = full.Select(s => s.Bulge).ToArray()
            });
            elevation = segs[0].P0.Z;
        }

        public void AppendLoop(HatchLoopTypes loopType, Point2dCollection vertices, DoubleCollection bulges)
        {
            Touch();
            int n = vertices.Count;
            if (n > 1 && vertices[0] == vertices[n - 1]) n--;
            loops.Add(new LoopData
            {
                Type = loopType,
                Xs = Enumerable.Range(0, n).Select(i => vertices[i].X).ToArray(), Ys = Enumerable.Range(0, n).Select(i => vertices[i].Y).ToArray(),
                Bulges = Enumerable.Range(0, n).Select(i => bulges != null && i < bulges.Count ? bulges[i] : 0).ToArray()
            });
        }

        public void RemoveLoopAt(int loopIndex)
        {
            if (loopIndex < 0 || loopIndex >= loops.Count) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidIndex);
            Touch();
            loops.RemoveAt(loopIndex);
        }

        private static Seg[] LoopSegs(LoopData d, double z) => Enumerable.Range(0, d.Xs.Length).Select(i =>
        {
            int j = (i + 1) % d.Xs.Length;
            return Seg.FromBulge(new Point3d(d.Xs[i], d.Ys[i], z), new Point3d(d.Xs[j], d.Ys[j], z), d.Bulges[i]);
        }).ToArray();

        private static double LoopArea(Seg[] segs)
        {
            double a = 0;
            foreach (Seg s in segs)
            {
                a += (s.P0.X * s.P1.Y - s.P1.X * s.P0.Y) / 2;
                if (s.IsArc) a += s.R * s.R / 2 * (s.Sweep - Math.Sin(s.Sweep));
            }
            return Math.Abs(a);
        }

        /// <summary>Filled area: outer loops minus the loops inside them.</summary>
        public double Area
        {
            get
            {
                if (loops.Count == 0) return 0;
                var areas = loops.Select(l => LoopArea(LoopSegs(l, elevation))).ToList();
                int outer = loops.FindIndex(l => (l.Type & (HatchLoopTypes.External | HatchLoopTypes.Outermost)) != 0);
                if (outer < 0) outer = areas.IndexOf(areas.Max());
                return Math.Max(0, areas[outer] - areas.Where((a, i) => i != outer).Sum());
            }
        }

        /// <summary>Checks the boundaries (each loop needs three vertices or an arc) and marks the hatch evaluated.</summary>
        public void EvaluateHatch(bool underEstimateNumLines)
        {
            if (loops.Count == 0) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "the hatch has no boundary");
            foreach (LoopData l in loops)
                if (l.Xs.Length < 3 && !l.Bulges.Any(b => b != 0)) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "degenerate hatch boundary");
            Touch();
            evaluated = true;
        }

        internal override Seg[] IntersectionSegs() => loops.SelectMany(l => LoopSegs(l, elevation)).ToArray();
        internal override IEnumerable<Point3d> ExtentPoints() => IntersectionSegs().SelectMany(s => s.BoxPoints());

        internal override void DoTransform(Matrix3d m)
        {
            CopySubObjects(); // new loop arrays: a snapshot keeps the old ones
            bool mirror = Curve.Mirrors(m);
            double z = elevation;
            foreach (LoopData l in loops)
                for (int i = 0; i < l.Xs.Length; i++)
                {
                    Point3d p = new Point3d(l.Xs[i], l.Ys[i], elevation).TransformBy(m);
                    l.Xs[i] = p.X; l.Ys[i] = p.Y; z = p.Z;
                    if (mirror) l.Bulges[i] = -l.Bulges[i];
                }
            elevation = z;
            patternScale *= Vector3d.XAxis.TransformBy(m).Length;
        }

        internal override void CopySubObjects() => loops = loops.Select(l => new LoopData { Type = l.Type, Xs = (double[])l.Xs.Clone(), Ys = (double[])l.Ys.Clone(), Bulges = (double[])l.Bulges.Clone() }).ToList();
    }

    /// <summary>A 3D face with three or four corners.</summary>
    public class Face : Entity
    {
        internal Point3d[] corners = new Point3d[4];
        internal bool[] edgeVisible = { true, true, true, true };

        public Face() { }
        public Face(Point3d pt0, Point3d pt1, Point3d pt2, bool e0, bool e1, bool e2, bool e3) : this(pt0, pt1, pt2, pt2, e0, e1, e2, e3) { }
        public Face(Point3d pt0, Point3d pt1, Point3d pt2, Point3d pt3, bool e0, bool e1, bool e2, bool e3)
        {
            corners = new[] { pt0, pt1, pt2, pt3 };
            edgeVisible = new[] { e0, e1, e2, e3 };
        }

        public Point3d GetVertexAt(short index) => corners[index];
        public void SetVertexAt(short index, Point3d point) { Touch(); corners[index] = point; }
        internal override IEnumerable<Point3d> ExtentPoints() => corners;
        internal override void DoTransform(Matrix3d m) => corners = corners.Select(p => p.TransformBy(m)).ToArray();
        internal override Seg[] IntersectionSegs() => Enumerable.Range(0, 4).Select(i => Seg.Line(corners[i], corners[(i + 1) % 4])).Where(s => s.Length > 0).ToArray();
    }

    /// <summary>The 2D solid (filled triangle or quadrilateral).</summary>
    public class Solid : Entity
    {
        internal Point3d[] corners = new Point3d[4];
        internal double thickness;

        public Solid() { }
        public Solid(Point3d pt0, Point3d pt1, Point3d pt2) : this(pt0, pt1, pt2, pt2) { }
        public Solid(Point3d pt0, Point3d pt1, Point3d pt2, Point3d pt3) { corners = new[] { pt0, pt1, pt2, pt3 }; }

        public void SetPointAt(short index, Point3d point) { Touch(); corners[index] = point; }
        public double Thickness { get => thickness; set { Touch(); thickness = value; } }
        internal override IEnumerable<Point3d> ExtentPoints() => corners;
        internal override void DoTransform(Matrix3d m) => corners = corners.Select(p => p.TransformBy(m)).ToArray();
    }

    public class SweepOptions : Runtime.RXObject
    {
        internal SweepOptionsAlignOption Align;
        internal Point3d BasePoint;
        internal bool Bank;
        internal double ScaleFactor = 1, TwistAngle;
    }

    public class SweepOptionsBuilder : Runtime.RXObject
    {
        public SweepOptionsAlignOption Align { get; set; }
        public Point3d BasePoint { get; set; }
        public bool Bank { get; set; }
        public double ScaleFactor { get; set; } = 1;
        public double TwistAngle { get; set; }
        public SweepOptions ToSweepOptions() => new SweepOptions { Align = Align, BasePoint = BasePoint, Bank = Bank, ScaleFactor = ScaleFactor, TwistAngle = TwistAngle };
    }

    public class LoftOptions : Runtime.RXObject
    {
        public bool Closed { get; set; }
    }

    /// <summary>A 3D solid kept as the box it fills (made by frustum, sweep or loft, joined by boolean operations).</summary>
    public class Solid3d : Entity
    {
        internal Point3d min, max;
        internal bool empty = true;
        internal string history = "";

        private void SetBox(IEnumerable<Point3d> pts, string how)
        {
            Touch();
            var e = new Extents3d();
            foreach (Point3d p in pts) e.AddPoint(p);
            if (!e.IsValid) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "nothing to make a solid of");
            min = e.MinPoint; max = e.MaxPoint; empty = false;
            history = how;
        }

        public bool IsNull => empty;

        /// <summary>Frustum centred at the origin along Z (bottom radii x/y, top x radius).</summary>
        public void CreateFrustum(double height, double xRadius, double yRadius, double topXRadius)
        {
            double r = Math.Max(xRadius, topXRadius), ry = Math.Max(yRadius, yRadius * (xRadius == 0 ? 1 : topXRadius / xRadius));
            SetBox(new[] { new Point3d(-r, -ry, -height / 2), new Point3d(r, ry, height / 2) }, "frustum");
        }

        public void CreateSweptSolid(Entity sweepEntity, Entity pathEntity, SweepOptions sweepOptions)
        {
            Extents3d prof = sweepEntity.GeometricExtents;
            double r = Math.Max(prof.MaxPoint.X - prof.MinPoint.X, Math.Max(prof.MaxPoint.Y - prof.MinPoint.Y, prof.MaxPoint.Z - prof.MinPoint.Z)) / 2;
            var path = pathEntity.ExtentPoints().ToList();
            SetBox(path.Select(p => p - new Vector3d(r, r, r)).Concat(path.Select(p => p + new Vector3d(r, r, r))), "swept");
        }

        public void CreateLoftedSolid(Entity[] crossSectionCurves, Entity[] guideCurves, Entity pathCurve, LoftOptions loftOptions) =>
            SetBox(crossSectionCurves.Concat(guideCurves ?? new Entity[0]).SelectMany(e => e.ExtentPoints()), "lofted");

        public void BooleanOperation(BooleanOperationType operation, Solid3d solid)
        {
            if (solid == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectPointer);
            Touch();
            switch (operation)
            {
                case BooleanOperationType.BoolUnite:
                    if (!solid.empty) SetBox(empty ? new[] { solid.min, solid.max } : new[] { min, max, solid.min, solid.max }, "united");
                    break;
                case BooleanOperationType.BoolIntersect:
                    var lo = new Point3d(Math.Max(min.X, solid.min.X), Math.Max(min.Y, solid.min.Y), Math.Max(min.Z, solid.min.Z));
                    var hi = new Point3d(Math.Min(max.X, solid.max.X), Math.Min(max.Y, solid.max.Y), Math.Min(max.Z, solid.max.Z));
                    if (solid.empty || lo.X > hi.X || lo.Y > hi.Y || lo.Z > hi.Z) empty = true; else SetBox(new[] { lo, hi }, "intersected");
                    break;
                default:
                    history += ", subtracted";
                    break;
            }
            solid.Touch();
            solid.empty = true;
        }

        internal override IEnumerable<Point3d> ExtentPoints() => empty ? Enumerable.Empty<Point3d>() : new[] { min, max };

        internal override void DoTransform(Matrix3d m)
        {
            if (empty) return;
            var e = new Extents3d(min, max);
            e.TransformBy(m);
            min = e.MinPoint; max = e.MaxPoint;
        }
    }

    public class RasterImageDef : DBObject
    {
        internal string sourceFileName = "";
        internal double pixelsX, pixelsY, dpiX = 96, dpiY = 96;

        public string SourceFileName { get => sourceFileName; set { Touch(); sourceFileName = value ?? ""; } }
        public Vector2d Size => new Vector2d(pixelsX, pixelsY);
        public Vector2d ResolutionMMPerPixel => new Vector2d(25.4 / dpiX, 25.4 / dpiY);

        /// <summary>Reads the image's pixel size and resolution from the file.</summary>
        public void Load()
        {
            if (!System.IO.File.Exists(sourceFileName)) throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, sourceFileName);
            Touch();
            using (var img = System.Drawing.Image.FromFile(sourceFileName))
            {
                pixelsX = img.Width; pixelsY = img.Height;
                dpiX = img.HorizontalResolution > 0 ? img.HorizontalResolution : 96;
                dpiY = img.VerticalResolution > 0 ? img.VerticalResolution : 96;
            }
        }

        public static ObjectId GetImageDictionary(Database database)
        {
            var nod = (DBDictionary)database.NamedObjectsDictionaryId.Object;
            return nod.Contains("ACAD_IMAGE_DICT") ? nod.GetAt("ACAD_IMAGE_DICT") : ObjectId.Null;
        }

        public static ObjectId CreateImageDictionary(Database database)
        {
            ObjectId id = GetImageDictionary(database);
            return id.IsNull ? ((DBDictionary)database.NamedObjectsDictionaryId.Object).SetAt("ACAD_IMAGE_DICT", new DBDictionary()) : id;
        }
    }

    /// <summary>An image placed by its orientation (origin, width vector along the bottom, height vector up the left side).</summary>
    public class RasterImage : Entity
    {
        internal ObjectId imageDefId;
        internal Point3d origin;
        internal Vector3d u = Vector3d.XAxis, v = Vector3d.YAxis;

        public ObjectId ImageDefId { get => imageDefId; set { Touch(); imageDefId = value; } }

        public CoordinateSystem3d Orientation
        {
            get => new CoordinateSystem3d(origin, u, v);
            set { Touch(); origin = value.Origin; u = value.Xaxis; v = value.Yaxis; }
        }

        public double Rotation
        {
            get => Math.Atan2(u.Y, u.X);
            set
            {
                Touch();
                double a = value - Rotation;
                u = u.RotateBy(a, Vector3d.ZAxis);
                v = v.RotateBy(a, Vector3d.ZAxis);
            }
        }

        public double ImageWidth => (imageDefId.Object as RasterImageDef)?.pixelsX ?? 0;
        public double ImageHeight => (imageDefId.Object as RasterImageDef)?.pixelsY ?? 0;
        public Point3d Position => origin;
        public Vector2d ImageSize => new Vector2d(ImageWidth, ImageHeight);

        public void AssociateRasterDef(RasterImageDef imageDef)
        {
            Touch();
            imageDefId = imageDef?.ObjectId ?? ObjectId.Null;
        }

        internal override IEnumerable<Point3d> ExtentPoints() => new[] { origin, origin + u, origin + v, origin + u + v };

        internal override void DoTransform(Matrix3d m)
        {
            origin = origin.TransformBy(m);
            u = u.TransformBy(m);
            v = v.TransformBy(m);
        }
    }

    public class PolyFaceMeshVertex : Vertex
    {
        public PolyFaceMeshVertex() { }
        public PolyFaceMeshVertex(Point3d position) { this.position = position; }
    }

    /// <summary>A face of a polyface mesh: up to four 1-based vertex indices (negative = invisible edge).</summary>
    public class FaceRecord : Vertex
    {
        internal short[] indices = new short[4];
        public FaceRecord() { }
        public FaceRecord(short vtx0, short vtx1, short vtx2, short vtx3) { indices = new[] { vtx0, vtx1, vtx2, vtx3 }; }
        public short GetVertexAt(short faceIndex) => indices[faceIndex];
        public void SetVertexAt(short faceIndex, short vertexIndex) { Touch(); indices[faceIndex] = vertexIndex; }
    }

    public class PolyFaceMesh : Entity, IEnumerable<ObjectId>
    {
        internal List<Vertex> items = new List<Vertex>();

        internal override IEnumerable<DBObject> SubObjects() => items;
        internal override void CopySubObjects() => items = items.Select(v => (Vertex)v.Clone()).ToList();

        private ObjectId Append(Vertex v)
        {
            if (v == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectPointer);
            Touch();
            items.Add(v);
            return Slot == null ? ObjectId.Null : Slot.Db.AddObject(v, ObjectId);
        }

        public ObjectId AppendVertex(PolyFaceMeshVertex vertex) => Append(vertex);
        public ObjectId AppendFaceRecord(FaceRecord face) => Append(face);

        internal override IEnumerable<Point3d> ExtentPoints() => items.OfType<PolyFaceMeshVertex>().Select(v => v.position);
        internal override void DoTransform(Matrix3d m) { foreach (var v in items.OfType<PolyFaceMeshVertex>()) { v.Touch(); v.DoTransform(m); } }
        public IEnumerator<ObjectId> GetEnumerator() => items.Where(v => !v.IsErased).Select(v => v.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A helix; its shape is the spline through its fit points.</summary>
    public class Helix : Spline
    {
        internal double height = 1;

        public double Height { get => height; set { Touch(); height = value; } }

        internal Point3d axisPoint, startPoint = new Point3d(1, 0, 0);
        internal double baseRadius = 1, topRadius = 1, turns = 3;
        internal bool twist = true;

        public ConstrainType Constrain { get; set; } = ConstrainType.Height;
        public double BaseRadius { get => baseRadius; set { Touch(); baseRadius = value; } }
        public double TopRadius { get => topRadius; set { Touch(); topRadius = value; } }
        public double Turns { get => turns; set { Touch(); turns = value; } }
        /// <summary>True: counterclockwise seen from the axis' tip.</summary>
        public bool Twist { get => twist; set { Touch(); twist = value; } }
        public Point3d GetAxisPoint() => axisPoint;
        public void SetAxisPoint(Point3d axisPoint, bool moveStartPoint)
        {
            Touch();
            if (moveStartPoint) startPoint += axisPoint - this.axisPoint;
            this.axisPoint = axisPoint;
        }
        public new Point3d StartPoint { get => fitPoints.Count > 0 ? fitPoints[0] : startPoint; set { Touch(); startPoint = value; } }

        /// <summary>Lays the helix out along the world Z axis through the axis point: from the start
        /// point's angle, Turns turns (24 fit points a turn), radius from BaseRadius to TopRadius,
        /// rising Height.</summary>
        public void CreateHelix()
        {
            Touch();
            fitPoints.Clear();
            double a0 = Math.Atan2(startPoint.Y - axisPoint.Y, startPoint.X - axisPoint.X), sense = twist ? 1 : -1;
            int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(turns) * 24));
            for (int i = 0; i <= n; i++)
            {
                double t = (double)i / n, a = a0 + sense * 2 * Math.PI * turns * t, r = baseRadius + (topRadius - baseRadius) * t;
                fitPoints.Add(new Point3d(axisPoint.X + r * Math.Cos(a), axisPoint.Y + r * Math.Sin(a), startPoint.Z + height * t));
            }
        }
    }

    public enum ConstrainType { TurnHeight = 0, Turns = 1, Height = 2 }

    /// <summary>A mesh of faces over vertices (faces as vertex count followed by that many indices).</summary>
    public class SubDMesh : Entity
    {
        internal List<Point3d> vertices = new List<Point3d>();
        internal List<int> faces = new List<int>();
        internal int smoothLevel;

        public void SetSubDMesh(Point3dCollection vertexArray, Int32Collection indexArray, int smoothLevel)
        {
            Touch();
            vertices = vertexArray.Cast<Point3d>().ToList();
            faces = indexArray.Cast<int>().ToList();
            this.smoothLevel = smoothLevel;
        }

        public Point3dCollection Vertices => new Point3dCollection(vertices.ToArray());
        public int NumberOfVertices => vertices.Count;
        internal override IEnumerable<Point3d> ExtentPoints() => vertices;
        internal override void DoTransform(Matrix3d m) => vertices = vertices.Select(p => p.TransformBy(m)).ToList();
    }
}
