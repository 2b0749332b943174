/*
 * Draws diagnostic geometry for one vertical profile point into an AutoCAD drawing, using profile
 * coordinates with station as X and height as Y. The caller sets the neighbouring profile points,
 * the two reference rays, the intersection point and HasIntersection, then calls Draw inside an
 * open TransactionWrapper. Draw only reads these properties. Every entity for one point goes onto
 * a layer named after Current's station. Previous, Current and Next must be non-null before Draw
 * runs; otherwise a NullReferenceException is thrown.
 */
using System;
using CadPlugin.Common;
using FileConverter.Models.LandXML.Profiles;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Helpers
{
    class ParaCurveDiagnostics
    {
        public double Station => Current.Station;
        /// <summary>
        /// Computed from Current on every read, so Current must be set before Layer or Station is
        /// used. Two points whose formatted stations are equal share one layer.
        /// </summary>
        public string Layer => "LandXML_ParaCurve_" + Station.ToStringInvariant(2);
        /// <summary>
        /// The profile point before Current; Draw joins it to Current with a red line.
        /// </summary>
        public LandXMLProfile Previous { get; set; }
        public LandXMLProfile Current { get; set; }
        public LandXMLProfile Next { get; set; }

        /// <summary>
        /// ReferencePoint11 and ReferencePoint12 are the ends of the first ray. ReferencePoint21
        /// and ReferencePoint22 are the ends of the second.
        /// </summary>
        public Point2d ReferencePoint11 { get; set; }
        public Point2d ReferencePoint12 { get; set; }

        public Point2d ReferencePoint21 { get; set; }
        public Point2d ReferencePoint22 { get; set; }

        /// <summary>
        /// Read only when HasIntersection is true.
        /// </summary>
        public Point2d IntersectionPoint { get; set; }

        public bool HasIntersection { get; set; }
        /// <summary>
        /// Draw does not read this value.
        /// </summary>
        public string Message { get; set; }

        public void Draw(TransactionWrapper tr)
        {
            // When there is no intersection nothing is drawn, and the layer is not created either.
            if (!HasIntersection)
            {

            } else
            {

                string layer = Layer;
                // Layer creation must succeed before any entity gets that layer name. A failure is
                // rethrown with the layer name and the original stack trace in the message, and
                // the original exception is kept as the inner exception.
                try
                {
                    CADLayerHelper.AddLayerIfDoesntExist(tr.Db, layer);
                } catch (Exception ex)
                {
                    throw new Exception($"Error creating layer {layer}. " + ex.StackTrace, ex);
                }

                // Each profile point maps to X = station and Y = height, so the drawing shows the
                // profile in elevation.
                var p1 = new Point2d(Previous.Station, Previous.Height);
                var p2 = new Point2d(Current.Station, Current.Height);
                var p3 = new Point2d(Next.Station, Next.Height);

                var c = System.Drawing.Color.Red;

                Line line12 = tr.CreateEntity<Line>();
                line12.Layer = layer;
                line12.Color = Autodesk.AutoCAD.Colors.Color.FromColor(c);
                line12.StartPoint = p1.To3d();
                line12.EndPoint = p2.To3d();

                Line line23 = tr.CreateEntity<Line>();
                line23.Layer = layer;
                line23.Color = Autodesk.AutoCAD.Colors.Color.FromColor(c);
                line23.StartPoint = p2.To3d();
                line23.EndPoint = p3.To3d();

                //centar, J
                Circle centar = tr.CreateEntity<Circle>();
                centar.Layer = layer;
                centar.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Orange);
                centar.Center = p2.To3d();
                // Orange circle centred on Current, with radius taken from Current.Length.
                centar.Radius = Current.Length;

                c = System.Drawing.Color.Yellow;

                // 1 zraka
                Line zrakaO1 = tr.CreateEntity<Line>();
                // First ray, in yellow, from ReferencePoint11 to ReferencePoint12.
                zrakaO1.Layer = layer;
                zrakaO1.Color = Autodesk.AutoCAD.Colors.Color.FromColor(c);
                zrakaO1.StartPoint = ReferencePoint11.To3d();
                zrakaO1.EndPoint = ReferencePoint12.To3d();

                // 2 zraka
                Line zrakaO2 = tr.CreateEntity<Line>();
                // Second ray, also yellow, from ReferencePoint21 to ReferencePoint22.
                zrakaO2.Layer = layer;
                zrakaO2.Color = Autodesk.AutoCAD.Colors.Color.FromColor(c);
                zrakaO2.StartPoint = ReferencePoint21.To3d();
                zrakaO2.EndPoint = ReferencePoint22.To3d();

                //O1
                DBPoint referencePoint11 = tr.CreateEntity<DBPoint>();
                // Purple marks for both ends of the first ray; MediumPurple marks the second ray's
                // ends so the two pairs can be told apart.
                referencePoint11.Layer = layer;
                referencePoint11.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Purple);
                referencePoint11.Position = ReferencePoint11.To3d();

                //O1
                DBPoint referencePoint12 = tr.CreateEntity<DBPoint>();
                referencePoint12.Layer = layer;
                referencePoint12.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Purple);
                referencePoint12.Position = ReferencePoint12.To3d();

                //O2
                DBPoint referencePoint21 = tr.CreateEntity<DBPoint>();
                referencePoint21.Layer = layer;
                referencePoint21.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.MediumPurple);
                referencePoint21.Position = ReferencePoint21.To3d();

                //O2
                DBPoint referencePoint22 = tr.CreateEntity<DBPoint>();
                referencePoint22.Layer = layer;
                referencePoint22.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.MediumPurple);
                referencePoint22.Position = ReferencePoint22.To3d();


                if (HasIntersection)
                {
                    c = System.Drawing.Color.Green;
                    // The intersection point keeps the entity's default colour. The green held in
                    // c is used only for the two lines drawn to it below.
                    DBPoint iPoint = tr.CreateEntity<DBPoint>();
                    iPoint.Layer = layer;
                    iPoint.Position = IntersectionPoint.To3d();


                    Circle iCentar = tr.CreateEntity<Circle>();
                    iCentar.Layer = layer;
                    iCentar.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Blue);
                    iCentar.Center = IntersectionPoint.To3d();
                    // This circle around the intersection uses Current.Radius, while the orange
                    // circle around the vertex uses Current.Length.
                    iCentar.Radius = Current.Radius;

                    // Cyan line from the profile vertex straight to the intersection point.
                    Line ibuttomLine = tr.CreateEntity<Line>();
                    ibuttomLine.Layer = layer;
                    ibuttomLine.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Cyan);
                    ibuttomLine.StartPoint = new Point3d(Current.Station, Current.Height, 0);
                    ibuttomLine.EndPoint = new Point3d(IntersectionPoint.X, IntersectionPoint.Y, 0);

                    // Green lines from the first point of each ray to the intersection.
                    Line iP1toPI = tr.CreateEntity<Line>();
                    iP1toPI.Layer = layer;
                    iP1toPI.Color = Autodesk.AutoCAD.Colors.Color.FromColor(c);
                    iP1toPI.StartPoint = ReferencePoint11.To3d();
                    iP1toPI.EndPoint = IntersectionPoint.To3d();

                    Line iP2toPI = tr.CreateEntity<Line>();
                    iP2toPI.Layer = layer;
                    iP2toPI.Color = Autodesk.AutoCAD.Colors.Color.FromColor(c);
                    iP2toPI.StartPoint = ReferencePoint21.To3d();
                    iP2toPI.EndPoint = IntersectionPoint.To3d();
                }
            }
           

        }
    }
}
