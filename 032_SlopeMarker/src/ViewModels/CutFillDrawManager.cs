/*
 * Draws colored copies of the two selected curves, split section by section and colored as cut or
 * fill. It erases them again on the next redraw. It listens to the model's PropertyChanged and
 * redraws when CutFillDraw changes. DrawColoredSections first erases the previous set and then
 * draws only when the model is calculated and CutFillDraw is on. The IDs of drawn pieces are kept
 * in coloredSections. DeleteColoredSections erases the entities listed there, while KeepSection
 * forgets them without erasing, leaving those pieces in the drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Services;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.ViewModels
{
    internal class CutFillDrawManager
    {
        /// <summary>
        /// Holds one record per drawn pair of pieces, and only entities listed here are erased by
        /// DeleteColoredSections.
        /// </summary>
        private readonly List<ColoredSection> coloredSections = new List<ColoredSection>();
        private readonly CutFillColorSource colorSource = new CutFillColorSource();

        private readonly Document doc;
        private readonly SlopeViewModel model;

        public CutFillDrawManager(Document doc, SlopeViewModel model)
        {
            this.doc = doc;
            this.model = model;

            model.PropertyChanged += Model_PropertyChanged;
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SlopeViewModel.CutFillDraw))
                DrawColoredSections();
        }

        public void DrawColoredSections()
        {
            DeleteColoredSections();

            // Because deletion runs first, turning CutFillDraw off or losing the calculated state
            // leaves no colored pieces in the drawing.
            if (!model.IsCalculated || !model.CutFillDraw)
                return;

            using (var tw = doc.StartTransaction())
            {
                var leftCurve = tw.GetObjectWrite<Curve>(model.SelectedLeft.PolylineId);
                var rightCurve = tw.GetObjectWrite<Curve>(model.SelectedRight.PolylineId);

                var sectionCoordinates = GetSectionPoints(leftCurve, rightCurve);

                // Takes only the end points of the first n-1 sections as split points. With 3
                // sections each curve gets 2 points and splits into 3 pieces, and piece i lines up
                // with sectionCoordinates[i].
                var splitPoints = new List<Point3d>();
                var rightSplitPoints = new List<Point3d>();
                for (var i = 0; i < sectionCoordinates.Count - 1; i++)
                {
                    splitPoints.Add(sectionCoordinates[i].EndLeft);
                    rightSplitPoints.Add(sectionCoordinates[i].EndRight);
                }

                var leftCurves = new List<Entity>();
                var rightCurves = new List<Entity>();

                if (splitPoints.Any())
                {
                    // Each curve is split at its own section end points.
                    var points = new Point3dCollection(splitPoints.ToArray());
                    var curvesLeft = leftCurve.GetSplitCurves(points);
                    var curvesRight = rightCurve.GetSplitCurves(new Point3dCollection(rightSplitPoints.ToArray()));

                    // The two sides are paired by index below, so they must split into the same
                    // number of pieces. Otherwise this throws.
                    if (curvesLeft.Count != curvesRight.Count)
                        throw new InvalidOperationException("Number of curves is different");

                    for (var i = 0; i < curvesLeft.Count; i++)
                    {
                        var l = (Entity) curvesLeft[i];
                        var r = (Entity) curvesRight[i];

                        // The split pieces are new entities added to model space, and the source
                        // curves stay in place.
                        tw.AppendNewToModelSpace(l);
                        tw.AppendNewToModelSpace(r);

                        leftCurves.Add(l);
                        rightCurves.Add(r);
                    }
                }
                else
                {
                    // With a single section there is no split point, so clones of the whole curves
                    // stand for that one section.
                    var l = (Curve) leftCurve.Clone();
                    var r = (Curve) rightCurve.Clone();

                    tw.AppendNewToModelSpace(l);
                    tw.AppendNewToModelSpace(r);

                    leftCurves.Add(l);
                    rightCurves.Add(r);
                }

                for (var i = 0; i < leftCurves.Count; i++)
                {
                    var l = (Curve) leftCurves[i];
                    var r = (Curve) rightCurves[i];

                    // The pair's type comes from the referent side in the calculation config
                    // together with the section's higher side.
                    var type = CutFillService.Get(model.CalculationConfig.ReferentSide,
                        sectionCoordinates[i].Higher);

                    var color = CutFillColorSource.GetColor(type);
                    l.Color = color;
                    r.Color = color;
                    l.LineWeight = LineWeight.LineWeight030;
                    r.LineWeight = LineWeight.LineWeight030;

                    l.Layer = model.CalculationConfig.LayerShortLine;
                    r.Layer = model.CalculationConfig.LayerShortLine;

                    coloredSections.Add(new ColoredSection { LeftPl = l.Id, RightPl = r.Id, Higher = sectionCoordinates[i].Higher });
                }
            }
        }

        /// <summary>
        /// Turns each section's start and end stations, used as distances along the curve, into
        /// points with GetPointAtDist. Left stations are measured on the left curve and right
        /// stations on the right curve, and the section's higher side is copied along.
        /// </summary>
        private List<ColoredSection> GetSectionPoints(Curve leftCurve, Curve rightCurve)
        {
            var sectionPoints = new List<ColoredSection>();

            foreach (var section in model.Sections)
            {
                var s = new ColoredSection
                {
                    StartLeft = leftCurve.GetPointAtDist(section.Left.StartStation),
                    EndLeft = leftCurve.GetPointAtDist(section.Left.EndStation),

                    StartRight = rightCurve.GetPointAtDist(section.Right.StartStation),
                    EndRight = rightCurve.GetPointAtDist(section.Right.EndStation),

                    Higher = section.Source.HigherPolyline
                };

                sectionPoints.Add(s);
            }

            return sectionPoints;
        }

        public void DeleteColoredSections()
        {
            // No transaction is opened when nothing is tracked.
            if (coloredSections.Any())
                using (var tw = doc.StartTransaction())
                {
                    foreach (var s in coloredSections)
                    {
                        tw.GetObjectWrite<Entity>(s.LeftPl).Erase();
                        tw.GetObjectWrite<Entity>(s.RightPl).Erase();
                    }

                    // Clearing after erasing stops the next call from opening objects that were
                    // already erased.
                    coloredSections.Clear();
                }
        }

        /// <summary>
        /// Forgets the drawn pieces without erasing them, so a later redraw or delete leaves them
        /// in the drawing.
        /// </summary>
        public void KeepSection()
        {
            coloredSections.Clear();
        }

        /// <summary>
        /// Used both for the per-section geometry returned by GetSectionPoints and for the record
        /// of drawn piece IDs.
        /// </summary>
        private class ColoredSection
        {
            public ObjectId LeftPl { get; set; }
            public ObjectId RightPl { get; set; }
            public PathSectionSide Higher { get; set; }
            public Point3d StartLeft { get; set; }
            public Point3d EndLeft { get; set; }
            public Point3d StartRight { get; set; }
            public Point3d EndRight { get; set; }
        }
    }
}
