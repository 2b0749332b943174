/*
 * Moves a spiral's data into a normalized local frame before its points are computed, then maps
 * data and points back. Stage1_Reverse swaps the data so length grows from start to end.
 * Stage2_CoordinateSystem builds a frame whose origin is the clothoid's L=0 point and whose X axis
 * is its tangent there, and mirrors Y when the curve turns clockwise. Each stage stores in a field
 * what Apply did, so Revert must be called on the same instance, and the stages must be reverted
 * in the opposite order to the one they were applied in. ClothoideResult carries the computed
 * points that each Revert transforms.
 */
using FileConverter.Models.LandXML.Calculations.Stages; using System; using System.Collections.Generic;
using System.Linq; using Autodesk.AutoCAD.Geometry; using Cad = Autodesk.AutoCAD;
namespace FileConverter.Clothoide.Calculations.Stages
{
    /// <summary>
    /// Holds the computed points, which the Revert methods rewrite into world coordinates.
    /// </summary>
    internal class ClothoideResult
    {
        public List<Point3d> Points { get; private set; }

        public ClothoideResult(List<Point3d> points)
        {
            Points = points;
        }
        /// <summary>
        /// Builds a new list, so a reference taken to Points before this call still holds the old
        /// points.
        /// </summary>
        public void ReplacePoints(Func<Point3d, Point3d> action)
        {
            Points = Points.Select(action).ToList();
        }
        /// <summary>
        /// Reverses the existing list in place, unlike ReplacePoints.
        /// </summary>
        public void ReversePoints()
        {
            Points.Reverse();
        }
    }
    class Stage1_Reverse
    {
        /// <summary>
        /// Set only by Apply, so Revert undoes exactly what Apply did.
        /// </summary>
        bool isReversed = false;
        public void Apply(ClothoideStageData data)
        {
            if (data.EndL < data.StartL)
            {
                isReversed = true;
                data.Invert();
            }
        }
        public void Revert(ClothoideStageData data, ClothoideResult result)
        {
            if (isReversed)
            {
                data.Invert();
                result.ReversePoints();
            }
        }
    }
    class Stage2_CoordinateSystem
    {
        bool invertedX = false;
        public MyUtilities.Geometry.ModelSpace3d LocalWorld { get; private set; }
        public void Apply(ClothoideStageData data)
        {
            // A negative Z of start × end means the tangent turns clockwise from start to end.
            invertedX = (data.StartDirection.CrossProduct(data.EndDirection)).Z < 0;
            double theta = 0;
            // Theta is the tangent angle at StartL relative to the tangent at L=0; for example
            // A=100 and StartL=50 give 2500/(2·10000) = 0.125 rad. At StartL 0 the start direction
            // already is the clothoid axis.
            if (data.StartL > 0) theta = ClothoideHelper.GetTheta(A: data.A, L: data.StartL);
            Vector3d clothoideAxisX;
            // Turning the start direction back by theta gives the L=0 tangent; the sign flips
            // because a clockwise curve turns the other way.
            if (invertedX) clothoideAxisX = data.StartDirection.RotateBy(theta, Vector3d.ZAxis);
            else clothoideAxisX = data.StartDirection.RotateBy(-theta, Vector3d.ZAxis);
            clothoideAxisX = clothoideAxisX.GetNormal();
            Vector3d clothoideAxisY = clothoideAxisX.RotateBy(Math.PI / 2, Vector3d.ZAxis);
            clothoideAxisY = clothoideAxisY.GetNormal();
            Vector3d offset = default;
            // The origin is the start point moved back by the clothoid coordinates of StartL,
            // expressed along the new axes.
            if (data.StartL > 0)
            {
                Point3d pointOffset = FileConverter.Models.LandXML.Calculations.Stage3_Calculation.GetPointInClothoideSpace(data.A, data.StartL).To3d();
                // Mirrors the offset too, so the origin matches the Y-mirrored curve built later.
                if (invertedX) pointOffset = new Point3d(pointOffset.X, -pointOffset.Y, pointOffset.Z);
                offset = clothoideAxisX * pointOffset.X;
                offset = offset.Add(clothoideAxisY * pointOffset.Y);
                offset = offset.Negate();
            }
            LocalWorld = new MyUtilities.Geometry.ModelSpace3d(clothoideAxisX.FromCADVector(), clothoideAxisY.FromCADVector(),
                MyUtilities.Geometry.Vector3d.ZAxis, data.StartPoint.Add(offset).FromCADPoint());
            // From here all four values are in local coordinates.
            data.StartPoint = LocalWorld.WorldToModel(data.StartPoint.FromCADPoint()).ToCADPoint();
            data.EndPoint = LocalWorld.WorldToModel(data.EndPoint.FromCADPoint()).ToCADPoint();
            data.StartDirection = LocalWorld.WorldToModel(data.StartDirection.FromCADVector()).ToCADVector();
            data.EndDirection = LocalWorld.WorldToModel(data.EndDirection.FromCADVector()).ToCADVector();
            // Mirroring Y lets the calculation always treat the curve as turning counterclockwise.
            if (invertedX)
            {
                InvertAroundAxisX(data);
            }
        }
        /// <summary>
        /// Negates the Y of both points and both directions; applying it twice restores the input.
        /// </summary>
        private static void InvertAroundAxisX(ClothoideStageData data)
        {
            Point3d start = data.StartPoint; data.StartPoint = new Point3d(start.X, -start.Y, start.Z);
            start = data.EndPoint; data.EndPoint = new Point3d(start.X, -start.Y, start.Z);
            Vector3d dir = data.StartDirection; data.StartDirection = new Vector3d(dir.X, -dir.Y, dir.Z);
            dir = data.EndDirection; data.EndDirection = new Vector3d(dir.X, -dir.Y, dir.Z);
        }
        /// <summary>
        /// Undoes Apply in reverse order: first the Y mirror, which must happen in local
        /// coordinates, then the change back to world coordinates.
        /// </summary>
        public void Revert(ClothoideStageData data, ClothoideResult result)
        {
            if (invertedX)
            {
                InvertAroundAxisX(data);
                result.ReplacePoints(x => new Point3d(x.X, -x.Y, x.Z));
            }
            data.StartPoint = LocalWorld.ModelToWorld(data.StartPoint.FromCADPoint()).ToCADPoint();
            data.EndPoint = LocalWorld.ModelToWorld(data.EndPoint.FromCADPoint()).ToCADPoint();
            data.StartDirection = LocalWorld.ModelToWorld(data.StartDirection.FromCADVector()).ToCADVector();
            data.EndDirection = LocalWorld.ModelToWorld(data.EndDirection.FromCADVector()).ToCADVector();
            // The computed points start in local coordinates and are moved to world coordinates
            // with the same frame.
            result.ReplacePoints(x => LocalWorld.ModelToWorld(x.FromCADPoint()).ToCADPoint());
        }
    }
}
