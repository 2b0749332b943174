/*
 * Builds a single closed outline with no opening: a rectangle twice as wide as it is tall, whose
 * bottom edge is a downward arc. The outline is lifted so the arc's lowest point sits at the
 * origin. CreateProfile wraps it alone in a ComplexSolidProfile. GetOuterDiameter returns the
 * diameter unchanged: the arc's bulge of 0.5 keeps it within a semicircle, so the outline spans
 * exactly from minus to plus the radius.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using CadPlugin.Common;
using CadPlugin.Sewage.Pipe3dProfiles;

using System.Collections.Generic;

namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators.PipeProfileBases
{
    class RectangleProfilArc
    {

        private static readonly double WallThicknessPercent = 0.2;

        class CalculatedInner
        {
            public double ArcDepth { get; }
            public double Height { get; }
            public double Width { get; }
            public double TotalDepth
            {
                get
                {
                    return Height + ArcDepth;
                }
            }
            public CalculatedInner()
            {
            }
        }
    
        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outer = CreateBaseOuter(diameter);
            return new ComplexSolidProfile(outer);
        }

        public static double GetOuterDiameter(double diameter)
        {
            return diameter;
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            var radius = diameter / 2;
            var height = radius;
            var pt = new Point2d(-radius, 0);

            var currPt = pt;
            var pts = new List<Point2d>();
            pts.Add(pt);

            currPt = currPt.Add(new Vector2d(0, -height));
            pts.Add(currPt);

            currPt = currPt.Add(new Vector2d(radius * 2, 0));
            pts.Add(currPt);

            currPt = currPt.Add(new Vector2d(0, height));
            pts.Add(currPt);
    
            var polyline = new Polyline();
            polyline.Closed = true;

            // Index 1 starts the bottom edge, from the lower-left to the lower-right corner. Its
            // positive bulge of 0.5 draws it counterclockwise, so it sags below the chord by 0.5
            // times half its length.
            var arcStartIndex = 1;
            var Reset = new Point2d(0, height);
            var ResetVector = Reset.GetAsVector();
            double totalOffset = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                var point = pts[i];
                point = point.Add(ResetVector);
                double bulge = 0;
                if (i == arcStartIndex)
                {
                    bulge = 0.5;
                    var line = pts[i + 1];
                    var length = pts[i].GetVectorTo(line).Length;
                    totalOffset = (bulge * (length / 2));
                }
                polyline.AddVertexAt(i, point, bulge, 0, 0);
            }

            // For a diameter of 2 the sag is 0.5, so this lift moves the arc bottom to 0, the
            // straight corners to 0.5 and the top edge to 1.5.
            var matrix2 = Matrix3d.Displacement(new Vector3d(0, totalOffset, 0));
            polyline.TransformBy(matrix2);

            return polyline;
        }
    }
}
