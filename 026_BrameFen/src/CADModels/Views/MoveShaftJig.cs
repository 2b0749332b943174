/*
 * Previews moving a shaft that sits between two fixed pipe ends. The constructor commits a red
 * circle and a cross at the old position to the drawing. These stay until Dispose erases them, so
 * the jig has to be disposed after use. While the user drags, DrawEntities draws a circle at the
 * cursor and lines from both fixed points that stop at its edge.
 */
using CadPlugin.Common;
using CadPlugin.Common.CAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Drawing;
using Autodesk.AutoCAD.Runtime;

namespace BrameFen.CADModels.Views
{
    /// <summary>
    /// Jig for moving shafts. Makes temporary shapes on <see cref="MoveShaftJig.constructor"/> and removes them on <see cref="MoveShaftJig.Dispose"/>.
    /// </summary>
    class MoveShaftJig : DrawJigBase, System.IDisposable
    {
        private Document doc;
        private double shaftDiameter { get; }
        private Point3d fixedStart { get; }
        private Point3d fixedEnd { get; }
        /// <summary>
        /// Ids of the circle and the two lines that mark the old position; Dispose erases them.
        /// </summary>
        private ObjectId[] oldPositionIds { get; }

        public MoveShaftJig(Document doc,Point3d startPosition, double shaftDiameter, Point3d fixedStart, Point3d fixedEnd) : base(startPosition)
        {
            this.doc = doc;
            this.shaftDiameter = shaftDiameter;
            this.fixedStart = fixedStart;
            this.fixedEnd = fixedEnd;
            using (TransactionWrapper tw = doc.StartTransaction())
            {
                Circle circle = tw.CreateEntity<Circle>();
                circle.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Red);
                circle.Center = startPosition;
                circle.Diameter = shaftDiameter * 1.1;
                circle.LineWeight = LineWeight.LineWeight035;
                Line line = tw.CreateEntity<Line>();
                line.Color = circle.Color;
                line.LineWeight = circle.LineWeight;

                // Each cross line starts one diameter from the centre along a diagonal and runs
                // two diameters back through the centre; with diameter 1, the first goes from
                // centre+(-0.71, 0.71) to centre+(0.71, -0.71).
                line.StartPoint = circle.Center + (new Vector3d(-1, 1, 0).GetNormal() * shaftDiameter);
                line.EndPoint = line.StartPoint + (new Vector3d(1, -1, 0).GetNormal() * 2 * shaftDiameter);
                Line line2 = tw.CreateEntity<Line>();
                line2.Color = circle.Color;
                line2.LineWeight = circle.LineWeight;
                line2.StartPoint = circle.Center + (new Vector3d(1, 1, 0).GetNormal() * shaftDiameter);
                line2.EndPoint = line2.StartPoint + (new Vector3d(-1, -1, 0).GetNormal() * 2 * shaftDiameter);
                oldPositionIds = new[] { circle.Id, line.Id, line2.Id };
                tw.Commit();
            }
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            Vector3d vec1 = fixedStart.GetVectorTo(CurrentPosition);
            Vector3d vec2 = fixedEnd.GetVectorTo(CurrentPosition);
            // Each line is shortened by the radius so that it ends on the circle; a fixed point 10
            // units away with diameter 2 gives a 9-unit line.
            vec1 = vec1.GetNormal().MultiplyBy(vec1.Length - shaftDiameter / 2);
            vec2 = vec2.GetNormal().MultiplyBy(vec2.Length - shaftDiameter / 2);
            draw.WorldLine(fixedStart, fixedStart.Add(vec1));
            draw.WorldLine( fixedEnd, fixedEnd.Add(vec2));
            draw.Circle(CurrentPosition, shaftDiameter / 2, Vector3d.ZAxis);
        }

        public void Dispose()
        {
            doc.Erase(oldPositionIds);
        }
    }
}
