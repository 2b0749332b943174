/*
 * Holds a named set of polyline models and computes their 2D bounding box once, in the
 * constructor. The vertices of every 2D variant are lifted to 3D points, and 3D points are used
 * directly. All of them feed one min/max accumulator, and the result is stored in Box with Z fixed
 * at 0.
 */
using SlopeMarker.Samples.Create.Model;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace SlopeMarker.Samples
{
    class SourceGroup
    {
        public Extents3d Box { get; private set; }
        public string Name { get; set; }
        public IEnumerable<PolylineDataBase> Data { get; private set; }

        /// <summary>
        /// Data is stored as given and enumerated immediately by CalculateBorder. Box is not
        /// updated if the underlying collection changes later.
        /// </summary>
        public SourceGroup(IEnumerable<PolylineDataBase> data, string name = null)
        {
            this.Data = data;
            this.Name = name;

            this.CalculateBorder();
        }

        void CalculateBorder()
        {
            // The seeds are the opposite extremes, so the first point replaces all four values.
            // With no vertices at all, the seeds reach the Extents3d unchanged.
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            Func<double, double, double> getLarger = (a,b) => a > b ? a : b;
            Func<double, double, double> getSmaller = (a,b) => a < b ? a : b;

            // The lambda updates the captured locals. Example: points (1,5) and (3,2) leave minX
            // 1, minY 2, maxX 3 and maxY 5.
            Action<MyUtilities.Geometry.Point3d> f = (pt) =>
            {
                maxX = getLarger(maxX, pt.X);
                maxY = getLarger(maxY, pt.Y);
                minX = getSmaller(minX, pt.X);
                minY = getSmaller(minY, pt.Y);
            };

            foreach (var data in this.Data)
            {
                // Both 2D branches do the same work, so testing PolylineData before PolylineData2d
                // has no effect on the result here.
                if(data is PolylineData x)
                {
                    foreach (var v in x.Vertices)
                        f(v.Point.GetAsPoint3d());
                }
                else if(data is PolylineData2d x2)
                {
                    foreach (var v in x2.Vertices)
                        f(v.Point.GetAsPoint3d());
                }
                else if(data is PolylineData3d x3)
                {
                    foreach (var v in x3.Vertices)
                        f(v);
                }
            }

            // Z is always written as 0, so the heights of 3D points do not affect the box.
            this.Box = new Extents3d(
                new Point3d(minX, minY, 0), 
                new Point3d(maxX, maxY, 0));
        }
    }
}
