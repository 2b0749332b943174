using System.Collections.Generic;
using Format066Holder;
using Profiler.Drawing;
using Profiler.Enums;

namespace Profiler.Construction
{
    /// <summary>
    /// An object of a station's construction: a point, line or arc.
    /// </summary>
    public abstract class ConstructionObjectSimple : IDrawable
    {
        protected Entry myEntry;
        protected string name;
        protected string prefix;
        protected DisplaySide side;
        protected string startPoint;
        protected bool draw;
        protected bool label;
        protected ID myId;
        protected double ObjectLenght;

        public abstract void Refresh();

        public abstract void Draw(IDrawer drawer);

        public abstract void DrawLabel(IDrawer drawer);

        public abstract double GetLenght();

        public virtual List<Point2D> GetPoints()
        {
            return new List<Point2D>();
        }
    }

    /// <summary>
    /// An object of a station's construction made of other objects: a polyline.
    /// </summary>
    public abstract class ConstructionObjectComplex : ConstructionObjectSimple
    {
    }
}
