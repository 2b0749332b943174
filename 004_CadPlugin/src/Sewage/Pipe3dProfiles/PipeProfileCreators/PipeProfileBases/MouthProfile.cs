/*
 * Builds the mouth-shaped pipe cross-section from fixed coordinates drawn for a reference size of
 * 5.5486, then scales them about the origin to the requested diameter. CreateBaseInner must run
 * first: through its ref parameter it reports how far the inner bottom arc dips below the
 * reference origin. CreateBaseOuter lifts the outer shape by that same amount, so both stay
 * aligned with the inner bottom at height zero. CreateProfile pairs the outer solid with the inner
 * opening, and GetOuterDiameter builds both only to measure the outer width.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using CadPlugin.Common;


namespace CadPlugin.Sewage.Pipe3dProfiles.PipeProfileCreators.PipeProfileBases
{
    class MouthProfile
    {
        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            double bottomHeightPart = 0D;
            var inner = CreateBaseInner(diameter,ref bottomHeightPart);
            var outer = CreateBaseOuter(diameter, bottomHeightPart);
            var result = new ComplexSolidProfile(outer);
            result.InnerEntities.Add(inner);

            return result;
        }
        public static double GetOuterDiameter(double diameter)
        {
            double bottomHeightPart = 0D;
            var inner = CreateBaseInner(diameter, ref bottomHeightPart);
            var outer = CreateBaseOuter(diameter, bottomHeightPart);
            double erg = outer.GeometricExtents.MaxPoint.X - outer.GeometricExtents.MinPoint.X;
            // Both temporary shapes are disposed; the inner one was needed only to get
            // bottomHeightPart.
            inner.Dispose();
            outer.Dispose();
            return erg;
        }

        class CalculationInner
        {
            public double DefaultDiameter { get; }

            public double TopX { get; }

            public double TopY { get; }

            public double BottomX { get; }

            public double BottomY { get; }

            public double TopBulge { get; }
            public double BottomBulge { get; }
            public double SideBulge { get; }

            /// <summary>
            /// The diameter argument changes no value here. Every coordinate stays at the reference
            /// size DefaultDiameter, and CreateBaseInner does the scaling.
            /// </summary>
            public CalculationInner(double diameter)
            {
                DefaultDiameter = 5.5486;
                TopX = 2.52;
                TopY = 0.56;
                BottomX = 2.5;
                BottomY = 0.79;
                TopBulge = 0.5;
                BottomBulge = 0.3;
                SideBulge = 0.35;
            }
        }
        public static Entity CreateBaseInner(double diameter, ref double bottomHeightPart)
        {
            var calc = new CalculationInner(diameter);

            var pts = new Point2d[4];
            pts[0] = new Point2d(-calc.TopX, calc.TopY);
            pts[1] = new Point2d(+calc.TopX, calc.TopY);
            pts[2] = new Point2d(calc.BottomX, -calc.BottomY);
            pts[3] = new Point2d(-calc.BottomX, -calc.BottomY);
    
            var polyline = new Polyline();
            polyline.Closed = true;
            // Negative bulges draw each segment clockwise: the top arc rises above its chord, and
            // the bottom arc between the points at -0.79 sags below it.
            polyline.AddVertexAt(0, pts[0], -calc.TopBulge, 0, 0);
            polyline.AddVertexAt(1, pts[1], -calc.SideBulge, 0, 0);
            polyline.AddVertexAt(2, pts[2], -calc.BottomBulge, 0, 0);
            polyline.AddVertexAt(3, pts[3], -calc.SideBulge, 0, 0);
            // The bottom arc's depth is its bulge times half its chord, added to the chord's
            // depth. Here that is 0.79 + 5.0 / 2 * 0.3 = 1.54, still in reference units.
            bottomHeightPart = calc.BottomY + pts[2].GetVectorTo(pts[3]).Length / 2.0 * calc.BottomBulge;

            double scale = diameter / calc.DefaultDiameter;

            var matrix = Matrix3d.Scaling(scale, new Point3d());
            polyline.TransformBy(matrix);

            // The lift is scaled like the shape, so afterwards the bottom of the opening lies at
            // height zero. At the reference diameter the lift is 1.54.
            var bottomHeight = new Point2d(0, bottomHeightPart * scale);
            polyline.TransformBy(Matrix3d.Displacement(bottomHeight.GetAs3d().GetAsVector()));
            return polyline;
        }

        /// <summary>
        /// bottomHeightPart must be the unscaled value from CreateBaseInner. It is multiplied here
        /// by the same factor as the inner shape, because origOuterInnerDistance equals
        /// DefaultDiameter.
        /// </summary>
        public static Entity CreateBaseOuter(double diameter, double bottomHeightPart)
        {
            #region PointsRelatedToOriginalSize
            var origOuterInnerDistance = 5.5486;
            var origOuterTopXOpen = 3.1228;
            var origOuterTopY = 0.5;

            var origOuterTopXCLosed = 3.1228;
            var origOuterSideY = 0.787;
            var origOuterBottomX = 2.5;
            var origOuterBottomY = 2.16;

            var vatThickness = 0.5;

            var origWallThicknessChange = 0.35;
            #endregion

            #region OuterPolyline
            var outerPts = new Point2d[6];
            outerPts[0] = new Point2d(-origOuterTopXOpen, origOuterTopY);  // open left
            outerPts[1] = new Point2d(+origOuterTopXOpen, origOuterTopY);  // open right
            outerPts[2] = new Point2d(origOuterTopXCLosed, -origOuterSideY);   // close right
            outerPts[3] = new Point2d(origOuterBottomX, -origOuterBottomY); // bottom right
            outerPts[4] = new Point2d(-origOuterBottomX, -origOuterBottomY);    // bottom left
            outerPts[5] = new Point2d(-origOuterTopXCLosed, -origOuterSideY); // close left

            var outer = new Polyline();
            outer.Closed = true;

            // With bulge 0.5 over a half chord of 3.1228, the top arc rises 1.5614. The two side
            // segments bulge outward by 0.35, and the lower four edges are straight, giving a flat
            // base at -2.16.
            outer.AddVertexAt(0, outerPts[0], -vatThickness, 0, 0); // open left
            outer.AddVertexAt(1, outerPts[1], -origWallThicknessChange, 0, 0); // open right
            outer.AddVertexAt(2, outerPts[2], 0, 0, 0); // close right
            outer.AddVertexAt(3, outerPts[3], 0, 0, 0); // bottom right
            outer.AddVertexAt(4, outerPts[4], 0, 0, 0); // bottom left
            outer.AddVertexAt(5, outerPts[5], -origWallThicknessChange, 0, 0); // close left
            #endregion
            // scale the whole entity down/up to the neccesaery value
            double dThicknessChangeScale = diameter / origOuterInnerDistance; // originalOuterInnerDistance is related to the size of our pipe
            var thicknessChangeScale = dThicknessChangeScale;
            var matrix = Matrix3d.Scaling(thicknessChangeScale, new Point3d());
            outer.TransformBy(matrix);


            // At the reference size this puts the flat base 2.16 - 1.54 = 0.62 below the inner
            // bottom. The outer top lands at 3.6014, about 0.24 above the inner top of 3.36.
            var bottomHeight = new Point2d(0, bottomHeightPart * dThicknessChangeScale);
            outer.TransformBy(Matrix3d.Displacement(bottomHeight.GetAs3d().GetAsVector()));

            return outer;
        }
    }
}
