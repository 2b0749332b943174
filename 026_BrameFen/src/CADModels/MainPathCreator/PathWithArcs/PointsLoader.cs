/*
 * Checks that an id is set and that it opens read-only as a Polyline3d inside a committed
 * transaction. It then returns a newly created list that nothing is added to, so the result is
 * empty.
 */
using CadPlugin.Common;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;


namespace BrameFen.CADModels.MainPathCreator.PathWithArcs
{
    internal class PointsLoader
    {
        public IEnumerable<ILoadedPoints> LoadPoints(Document doc, ObjectId polyline3d, PointsSelection selectionMgr)
        {
            // A null id raises ArgumentNullException before any transaction is started.
            if (polyline3d.IsNull)
                throw new ArgumentNullException();

            List<ILoadedPoints> pointsList = new List<ILoadedPoints>();

            using (var tw = doc.StartTransaction())
            {
                var poly3d = tw.GetObjectRead<Polyline3d>(polyline3d);

                // A null from GetObjectRead is reported as an ArgumentException that names the
                // expected type.
                if (poly3d == null)
                    throw new ArgumentException("Provided object is not Polyline3d!");

                tw.Commit();
            }
            return pointsList;
        }

    }
}
