/*
 * Builds the egg-shaped pipe cross-section from two closed polylines made of bulged segments: an
 * inner opening and a thicker outer wall, placed so the lowest point of the opening sits at the
 * origin. CreateProfile uses the outer shape as the solid and adds the inner one to InnerEntities.
 * The nested Calculated class holds the inner proportions, which GetBottom and CreateBaseInner
 * read. CreateBaseOuter recomputes the same values locally, with a flatter side bulge and wider
 * points. GetOuterDiameter builds the outer shape only to read its extents.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using CadPlugin.Common;
using CadPlugin.Sewage.Pipe3dProfiles;


namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators.PipeProfileBases
{
    class EggProfile
    {

        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outer = CreateBaseOuter(diameter);
            var inner = CreateBaseInner(diameter);
            var result = new ComplexSolidProfile(outer);
            result.InnerEntities.Add(inner);

            return result;
        }
        /// <summary>
        /// Gets the bottom.
        /// </summary>
        public static double GetBottom(double diameter)
        {
            // CenterToBottom always equals the diameter: for a diameter of 2 it is 1.5 + 0.5 = 2.
            // CreateBaseInner applies the same value as its upward shift.
            var con = new Calculated(diameter);
            return con.CenterToBottom;
        }
        public static double GetOuterDiameter(double diameter)
        {
            var outer = CreateBaseOuter(diameter);
            // The width is measured rather than taken as 2.4 radii because the top bulge of 1.1 is
            // above 1. That arc therefore spans more than a semicircle and reaches out past its
            // end points.
            double erg = outer.GeometricExtents.MaxPoint.X - outer.GeometricExtents.MinPoint.X;
            outer.Dispose();
            return erg;
        }

        class Calculated
        {
            public double H { get; }
            public double TopRadius { get; }
            public double BottomRadius { get; }
            public double TopBulge { get; }
            public double BottomBulge { get; }
            public double SideBulge { get; }
            public double TopBulgeOffset { get; }
            public double BottomBulgeOffset { get; }
            public double TopToBottomArcDistance { get; }
            public double CenterToBottom
            {
                get
                {
                    return TopToBottomArcDistance + BottomRadius;
                }
            }
            /// <summary>
            /// Every length scales with the diameter. For a diameter of 2 (radius 1) this gives
            /// TopBulgeOffset 0.1, H 3, BottomRadius 0.5, TopToBottomArcDistance 1.5 and
            /// BottomBulgeOffset -0.25.
            /// </summary>
            public Calculated(double diameter)
            {
                TopBulge = 1.1;
                BottomBulge = 0.5;
                SideBulge = 0.1;
                var radmeter = diameter / 2;
                TopBulgeOffset = (TopBulge - 1) * radmeter;

                H = 1.5 * diameter;
                BottomRadius = radmeter / 2;
                TopToBottomArcDistance = H - radmeter - BottomRadius;
                BottomBulgeOffset = (BottomBulge - 1) * BottomRadius;
            }

        }
        public static Entity CreateBaseInner(double diameter)
        {
            var radius = diameter / 2;
            var data = new Calculated(diameter);

            var pts = new Point2d[4];
            
            // Negative bulges draw each arc clockwise. The top arc rises 1.1 radii above its chord
            // at -0.1 radius, so it peaks at one radius. The bottom arc sags 0.25 radius below its
            // chord at -1.75, reaching minus two radii.
            pts[0] = new Point2d(-radius, -data.TopBulgeOffset);
            pts[1] = new Point2d(+radius, -data.TopBulgeOffset);
            pts[2] = new Point2d(data.BottomRadius, -(data.TopToBottomArcDistance - data.BottomBulgeOffset));
            pts[3] = new Point2d(-data.BottomRadius, -(data.TopToBottomArcDistance - data.BottomBulgeOffset));
    
            var polyline = new Polyline();
            polyline.Closed = true;
            polyline.AddVertexAt(0, pts[0], -data.TopBulge, 0, 0);
            polyline.AddVertexAt(1, pts[1], -data.SideBulge, 0, 0);
            polyline.AddVertexAt(2, pts[2], -data.BottomBulge, 0, 0);
            polyline.AddVertexAt(3, pts[3], -data.SideBulge, 0, 0);
            // Shifting up by the diameter moves the lowest point from minus two radii to zero, so
            // the opening spans heights 0 to H.
            var bottom = new Point2d(0, data.CenterToBottom);
            polyline.TransformBy(Matrix3d.Displacement(bottom.GetAs3d().GetAsVector()));

            return polyline;
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            var radius = diameter / 2;
            var topBulge = 1.1;
            var bottomBulge = 0.5;
            var sideBulge = 0.05;
            var topBulgeOffset = (topBulge - 1) * radius;

            var h = 1.5 * diameter;
            var bottomRadius = radius / 2;
            var topToBottomArcDistance = h - radius - bottomRadius;
            var bottomBulgeOffset = (bottomBulge - 1) * bottomRadius;

            var pts = new Point2d[4];
            
            pts[0] = new Point2d(-radius * 1.2, -topBulgeOffset);
            pts[1] = new Point2d(+radius * 1.2, -topBulgeOffset);
            pts[2] = new Point2d(bottomRadius * 1.5, -(topToBottomArcDistance - bottomBulgeOffset) - bottomRadius);
            pts[3] = new Point2d(-bottomRadius * 1.5, -(topToBottomArcDistance - bottomBulgeOffset) - bottomRadius);
    
            var polyline = new Polyline();

            
            polyline.Closed = true;
            polyline.AddVertexAt(0, pts[0], -topBulge, 0, 0);
            polyline.AddVertexAt(1, pts[1], -sideBulge, 0, 0);
            polyline.AddVertexAt(2, pts[2], 0, 0, 0);
            polyline.AddVertexAt(3, pts[3], -sideBulge, 0, 0);

            // This uses the same two-radius lift as the inner shape. The flat base (zero bulge at
            // vertex 2) ends a quarter radius below the inner bottom, and the top arc peaks at
            // 3.22 radii, 0.22 above the inner top.
            var bottom = new Point2d(0, topToBottomArcDistance + bottomRadius);
            polyline.TransformBy(Matrix3d.Displacement(bottom.GetAs3d().GetAsVector()));

            return polyline;
        }
    }
}
