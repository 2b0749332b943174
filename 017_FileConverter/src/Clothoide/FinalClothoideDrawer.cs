/*
 * Draws a computed spiral into an AutoCAD document for debugging, on two layers: one in world
 * coordinates and one in the local clothoid frame. The public Draw runs its loop twice, picking
 * identity conversions or WorldToModel of the given frame, and hands them to the private Draw.
 * That one, inside a single transaction, draws the frame axes, tangent arrows at both ends, a
 * polyline from origin to start to end, and one DBPoint per result point. The data and points are
 * expected in world coordinates, as they are after both stages' Revert.
 */
using CadPlugin.Common; using FileConverter.Axis.Format.LandXML.Models; using FileConverter.Axis.Models;
using FileConverter.Clothoide.Calculations.Stages; using FileConverter.Models.LandXML.Calculations.Stages;
using System; using System.Collections.Generic; using System.Linq;
using Cad = Autodesk.AutoCAD; using Autodesk.AutoCAD.ApplicationServices; using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices; using Autodesk.AutoCAD.Geometry;
namespace FileConverter.Clothoide
{
    class FinalClothoideDrawer
    {
        /// <summary>
        /// Both layers are created if missing, even when one of them will not be drawn.
        /// </summary>
        const string LayerLocal = "123_Debug_Clothoide_Local";
        const string LayerWorld = "123_Debug_Clothoide_World";
        public static void Draw(Document doc, ClothoideStageData data, ClothoideResult result, MyUtilities.Geometry.ModelSpace3d localWorld,
            bool drawLocal = true, bool drawWorld = true)
        {
            doc.Database.AddLayerIfDoesntExist(LayerLocal);
            doc.Database.AddLayerIfDoesntExist(LayerWorld);
            Func<Point3d, Point3d> convertPoint = null;
            Func<Vector3d, Vector3d> convertVector = null;
            // Pass 0 draws the world layer and pass 1 the local layer; a disabled pass is skipped
            // with continue.
            for (int i = 0; i < 2; i++)
            {
                string layer = null;
                if (i == 0)
                {
                    if (!drawWorld) continue;
                    convertPoint = p => p;
                    convertVector = v => v;
                    layer = LayerWorld;
                }
                if (i == 1)
                {
                    if (!drawLocal) continue;
                    convertPoint = p => localWorld.WorldToModel(p.FromCADPoint()).ToCADPoint();
                    convertVector = p => localWorld.WorldToModel(p.FromCADVector()).ToCADVector();
                    layer = LayerLocal;
                }
                // The frame's axes and origin are given in world coordinates and pass through the
                // same conversion as the data, so on the local layer they land on the coordinate
                // axes.
                Draw(doc, layer, data, result, localWorld.XAxis.ToCADVector(), localWorld.YAxis.ToCADVector(), localWorld.ModelToWorld(new MyUtilities.Geometry.Point3d()).ToCADPoint(), convertPoint, convertVector);
            }
        }
        static void Draw(Document doc, string layer, ClothoideStageData data, ClothoideResult result, Vector3d localAxisX, Vector3d localAxisY, Point3d origin, Func<Point3d, Point3d> convertPoint, Func<Vector3d, Vector3d> convertVector)
        {
            Vector3d dirX = convertVector(localAxisX);
            Vector3d dirY = convertVector(localAxisY);
            Point3d org = convertPoint(origin);
            Point3d start = convertPoint(data.StartPoint);
            Point3d end = convertPoint(data.EndPoint);
            Vector3d startDir = convertVector(data.StartDirection);
            Vector3d endDir = convertVector(data.EndDirection);
            // Everything for one layer is created in this transaction.
            using (TransactionWrapper tw = doc.StartTransaction(true))
            {
                // Red X and blue Y axes are drawn as long as the spiral's length L.
                Entity lineX = DrawLine(tw, layer, org, dirX, data.L);
                Entity lineY = DrawLine(tw, layer, org, dirY, data.L);
                lineX.Color = Color.FromColor(System.Drawing.Color.Red);
                lineY.Color = Color.FromColor(System.Drawing.Color.Blue);

                // Tangent arrows have length 1 whatever the spiral's size.
                Entity lineStart = DrawLine(tw, layer, start, startDir, 1);
                Entity lineEnd = DrawLine(tw, layer, end, endDir, 1);
                lineStart.Color = Color.FromColor(System.Drawing.Color.Green);
                lineEnd.Color = lineStart.Color;
                lineStart.LineWeight = LineWeight.LineWeight040;
                lineEnd.LineWeight = lineStart.LineWeight;

                var origLine = tw.CreateEntity<Polyline>(layer);
                // To2d drops Z, so this polyline lies in the XY plane.
                origLine.AddPoints(org.To2d(), start.To2d(), end.To2d());
                origLine.Color = Color.FromColor(System.Drawing.Color.Green);

                // Every result point becomes a DBPoint, converted like the data so it matches the
                // layer.
                foreach (var item in result.Points)
                {
                    var pt = tw.CreateEntity<DBPoint>(layer);
                    pt.Position = convertPoint(item);
                }
            }
        }
        /// <summary>
        /// Builds a three-vertex polyline split at 0.8 of the length; for length 10 the vertices
        /// lie at 0, 8 and 10 along the normalized direction.
        /// </summary>
        private static Entity DrawLine(TransactionWrapper tw, string layer, Point3d startPoint, Vector3d direction, double length)
        {
            const double tipLength = 0.8;
            Polyline line = tw.CreateEntity<Polyline>(layer);
            var dir = direction.GetNormal();
            var points = new List<Point3d>();
            points.Add(startPoint);
            points.Add(points.Last().Add(dir * tipLength * length));
            points.Add(points.Last().Add(dir * (1 - tipLength) * length));
            line.AddPoints(new PolylineVertex<Point2d>(points[0].To2d()), new PolylineVertex<Point2d>(points[1].To2d()), new PolylineVertex<Point2d>(points[2].To2d()));
            return line;
        }
    }
}
