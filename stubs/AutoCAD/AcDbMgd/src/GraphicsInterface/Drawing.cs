// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's GraphicsInterface drawing context: Drawable, WorldDraw/ViewportDraw and the
// geometry they draw on (jigs and overrules). Nothing is rendered: every primitive drawn is kept,
// in world coordinates (after the pushed model transforms), in WorldGeometry.Drawn.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class Drawable : RXObject
    {
        /// <summary>Draws this object into the context; what a DBObject draws is up to it.</summary>
        protected internal virtual bool SubWorldDraw(WorldDraw wd) => true;
        protected internal virtual void SubViewportDraw(ViewportDraw vd) { }
    }

    /// <summary>One primitive drawn: its kind ("Line", "Circle", "Text", "Drawable"), world points and data.</summary>
    public class DrawnPrimitive
    {
        public string Kind { get; internal set; }
        public Point3d[] Points { get; internal set; }
        public double Radius { get; internal set; }
        public string Text { get; internal set; }
        public Drawable Drawable { get; internal set; }
        public override string ToString() => Kind + " " + string.Join(" ", System.Array.ConvertAll(Points ?? new Point3d[0], p => p.ToString())) + (Text != null ? " " + Text : "");
    }

    public class WorldGeometry : RXObject
    {
        private readonly Stack<Matrix3d> transforms = new Stack<Matrix3d>();
        private readonly WorldDraw owner;

        internal WorldGeometry(WorldDraw owner) { this.owner = owner; }

        public List<DrawnPrimitive> Drawn { get; } = new List<DrawnPrimitive>();

        public Matrix3d ModelToWorldTransform => transforms.Count == 0 ? Matrix3d.Identity : transforms.Peek();

        private Point3d W(Point3d p) => p.TransformBy(ModelToWorldTransform);

        public bool PushModelTransform(Matrix3d matrix)
        {
            transforms.Push(matrix.PreMultiplyBy(ModelToWorldTransform));
            return true;
        }

        public bool PopModelTransform()
        {
            if (transforms.Count > 0) transforms.Pop();
            return true;
        }

        public bool WorldLine(Point3d startPoint, Point3d endPoint)
        {
            Drawn.Add(new DrawnPrimitive { Kind = "Line", Points = new[] { W(startPoint), W(endPoint) } });
            return true;
        }

        public bool Polyline(Point3dCollection points)
        {
            var pts = new Point3d[points.Count];
            for (int i = 0; i < pts.Length; i++) pts[i] = W(points[i]);
            Drawn.Add(new DrawnPrimitive { Kind = "Polyline", Points = pts });
            return true;
        }

        public bool Circle(Point3d center, double radius, Vector3d normal)
        {
            Drawn.Add(new DrawnPrimitive { Kind = "Circle", Points = new[] { W(center) }, Radius = radius * ModelToWorldTransform.GetScale() });
            return true;
        }

        public bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message)
        {
            Drawn.Add(new DrawnPrimitive { Kind = "Text", Points = new[] { W(position) }, Radius = height, Text = message });
            return true;
        }

        public bool Draw(Drawable value)
        {
            Drawn.Add(new DrawnPrimitive { Kind = "Drawable", Drawable = value, Points = new Point3d[0] });
            return value == null || value.SubWorldDraw(owner);
        }
    }

    public class WorldDraw : RXObject
    {
        public WorldDraw() { Geometry = new WorldGeometry(this); }
        internal WorldDraw(bool viewport) { Geometry = viewport ? new ViewportGeometry((ViewportDraw)this) : new WorldGeometry(this); }

        public WorldGeometry Geometry { get; }
    }

    public class ViewportGeometry : WorldGeometry
    {
        internal ViewportGeometry(ViewportDraw owner) : base(owner) { }
    }

    public class ViewportDraw : WorldDraw
    {
        public ViewportDraw() : base(true) { }
        public new ViewportGeometry Geometry => (ViewportGeometry)base.Geometry;
    }

    public abstract class DrawableOverrule : Overrule
    {
        /// <summary>The default draws the object itself.</summary>
        public virtual bool WorldDraw(Drawable drawable, WorldDraw wd) => drawable.SubWorldDraw(wd);
        public virtual void ViewportDraw(Drawable drawable, ViewportDraw vd) => drawable.SubViewportDraw(vd);
    }
}
