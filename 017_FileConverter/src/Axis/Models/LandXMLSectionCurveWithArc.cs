/*
 * Builds an arc section by sampling an Arc entity into a lightweight polyline. The Arc is turned
 * into a Polyline2d through its spline, and that polyline's vertices are copied. When earlier
 * final entities exist, the first vertex is snapped to the previous entity's end and the last to
 * this section's EndPoint. It also draws a helper circle of the section's diameter. Its
 * constructor always throws NotSupportedException.
 */
using CadPlugin.Common;
using FileConverter.Models.LandXML;
using FileConverter.Services.Formats;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

namespace FileConverter.Axis.Models
{
    // not used anymore.
    internal class LandXMLSectionCurveWithArc : LandXMLSection
    {
        /// <summary>
        /// Constructing this type always throws, whatever the arguments.
        /// </summary>
        public LandXMLSectionCurveWithArc()
        {
            throw new NotSupportedException("not used anymore, this is just for reference.");
        }

        public override Format.LandXML.Models.LandXMLSectionType SectionType => Format.LandXML.Models.LandXMLSectionType.Arc;
        public Point3d Center { get; set; }
        public double Diameter { get; set; }
        public Rotation Direction { get; set; }
        protected override void CreateInternal(TransactionWrapper tr, DrawData drawData)
        {
            drawData.AddPoints([StartPoint, Center, EndPoint]);

            var newVec = MyUtilities.Geometry.Vector2d.XAxis;
            var startAngle = newVec.GetAngleRad(Center.GetVectorTo(StartPoint).To2d().FromCADVector());
            newVec = MyUtilities.Geometry.Vector2d.XAxis;
            var endAngle = newVec.GetAngleRad(Center.GetVectorTo(EndPoint).To2d().FromCADVector());

            // Arc entities run counterclockwise from StartAngle to EndAngle, so a clockwise
            // section swaps the two angles to cover the same span between its endpoints.
            switch (Direction)
            {
                case Rotation.Clockwise:
                    var temp = startAngle;
                    startAngle = endAngle;
                    endAngle = temp;
                    break;
                case Rotation.CounterClockwise:
                    break;
            }

            var arc = tr.CreateEntity<Arc>();

            arc.Radius = Diameter / 2.0;
            arc.Center = Center;

            arc.StartAngle = startAngle;
            arc.EndAngle = endAngle;

            // Approximates the arc by converting its spline into a Polyline2d, whose vertices
            // become the result polyline.
            var pl2d = arc.Spline.ToPolyline() as Polyline2d;
            var resultPoly = tr.CreateEntity<Polyline>();
            var resultPolyPoints = GetPoints(pl2d, tr);
            resultPoly.AddPoints(resultPolyPoints.ToArray());
            // The temporary Arc and Polyline2d are disposed once their vertices have been copied.
            arc.Dispose();
            pl2d.Dispose();

            // Snaps the first vertex to the previous final entity's end point and the last vertex
            // to EndPoint, so sampling error does not leave a gap between consecutive sections;
            // with no earlier entity, neither end is adjusted.
            if (drawData.FinalEntites.Any())
            {
                var lastEl = drawData.FinalEntites.LastOrDefault();

                resultPoly.SetPointAt(0, lastEl.Item1.EndPoint.To2d());
                resultPoly.SetPointAt(resultPoly.NumberOfVertices - 1, EndPoint.To2d());
            }

            drawData.AddFinalEntity(this, resultPoly);

            // Helper circle of the absolute diameter, drawn on the helper layer around the arc
            // centre.
            var center = tr.CreateEntity<Circle>(LandXMLLayers.LayerHelpStructures);

            center.Center = Center;
            center.Diameter = Math.Abs(Diameter);
        }

        /// <summary>
        /// Copies X and Y of each vertex in polyline order and drops Z.
        /// </summary>
        private IEnumerable<Point2d> GetPoints(Polyline2d pl2d, Transaction tr)
        {
            List<Point2d> points = [];
            foreach (Vertex2d vertex in pl2d)
            {
                var p2d = new Point2d(vertex.Position.X, vertex.Position.Y);
                points.Add(p2d);
            }
            return points;
        }
    }
}
