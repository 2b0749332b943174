using System;
using System.Collections.Generic;
using AxisCad;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis
{
    /// <summary>
    /// An egg clothoid between two circles of an axis: the piece of the clothoid whose origin
    /// tangent is axisLine, from length L1 (on circle1) to L2 (on circle2). inverseDirection: the
    /// axis runs it from circle2 to circle1.
    /// </summary>
    [Serializable]
    public class EggClothoideEntity : Entity
    {
        public EggClothoideInfo eggClothoide;
        public CircleInfo circle1;
        public CircleInfo circle2;
        public LineInfo axisLine;
        public bool inverseDirection = false;

        public EggClothoideEntity(EggClothoideInfo info, CircleInfo circle1, CircleInfo circle2, LineInfo axisLine)
        {
            eggClothoide = info;
            this.circle1 = circle1;
            this.circle2 = circle2;
            this.axisLine = axisLine;
            entityType = EntityType.EggClothoide;
        }

        /// <summary> Points every 1 unit of length from L1 to L2 (L2 included), from circle1 to circle2. </summary>
        public List<Point2d> GetDrawingPoints()
        {
            Vector2d dirX = axisLine.GetVector2d().GetNormal();
            Vector2d dirY = dirX.GetPerpendicularVector();
            // the clothoid turns towards the circles' side of its origin tangent
            if ((circle1.CenterPoint2D - eggClothoide.startClotPoint).DotProduct(dirY) < 0)
                dirY = dirY.Negate();
            var points = new List<Point2d>();
            double length = eggClothoide.L1;
            while (true)
            {
                points.Add(eggClothoide.startClotPoint + dirX * ClothoidCalculationNew.X(length, eggClothoide.A) + dirY * ClothoidCalculationNew.Y(length, eggClothoide.A));
                if (Math.Abs(length - eggClothoide.L2) < 1e-10)
                    break;
                length = Math.Min(length + 1, eggClothoide.L2);
            }
            return points;
        }
    }
}
