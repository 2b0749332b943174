/*
 * Geometry an arc exposes for drawing and measuring, from its end and interpolated points to its
 * angle, radius, length, type and bounding points.
 */
using System.Collections.Generic;
using Format066Holder;
using Profiler.Construction;
using Profiler.Enums;
using Profiler.IntersectionPoint;

namespace Profiler.Construction
{
    public interface IArcParameter
    {
        Point2D GetStartPoint();

        Point2D EndPoint { get; }

        List<Point2D> InterpolatedPoints { get; }

        Angle ArcAngle { get; }

        double Radius { get; }

        double ArcLenght { get; }

        ArcType TypeOfArc { get; }

        void Refresh(Point2D p);

        Point2D MinPoint { get; }

        Point2D MaxPoint { get; }
    }
}
