/*
 * Holds an outer point ring plus a list of island point rings, with no checks on either.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;

namespace DTM
{
    public class PolygonWithIslands
    {
        #region Public Properties

        public List<Point3d> Polygon { get; set; }
        public List<List<Point3d>> Islands { get; set; }

        #endregion Public Properties
    }
}
