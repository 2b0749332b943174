/*
 * Draws one red closed rectangle around the selected section's left and right parts and moves it
 * when the selection changes. A single polyline is created on first use and then reused through
 * rectangleId. Its corners are rewritten from the union of both sides' extents. A null section
 * erases the rectangle and resets the ID, so the next selection creates a new one.
 */
using System;
using System.ComponentModel;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.ViewModels
{
    internal class SelectedSectionMarker
    {
        private SlopeViewModel model;
        /// <summary>
        /// Starts as ObjectId.Null, and IsNull is how the code tests whether a rectangle currently
        /// exists.
        /// </summary>
        private ObjectId rectangleId;
        private readonly Document doc;

        public SelectedSectionMarker(SlopeViewModel model, Document doc)
        {
            this.model = model;
            this.doc = doc;
            model.PropertyChanged += Model_PropertyChanged;
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SlopeViewModel.SelectedSection))
                UpdateCurrent();
        }

        public void Update(SectionViewModel m = null)
        {
            CreateOrUpdate(m);
        }

        public void UpdateCurrent()
        {
            CreateOrUpdate(model.SelectedSection);
        }

        private void CreateOrUpdate(SectionViewModel m)
        {
            using (var tw = doc.StartTransaction())
            {
                if (m == null)
                {
                    ClearAll(tw);
                    return;
                }

                Polyline pl;
                // The entity is created only once, and later updates open the same polyline for
                // write and replace its points.
                if (rectangleId.IsNull)
                {
                    pl = tw.CreateEntity<Polyline>();
                    rectangleId = pl.Id;
                }
                else
                {
                    pl = tw.GetObjectWrite<Polyline>(rectangleId);
                }

                UpdatePoints(tw, pl, m);
            }
        }

        private void UpdatePoints(TransactionWrapper tw, Polyline pl, SectionViewModel s)
        {
            var extL = s.Left.Source.Extents;
            var extR = s.Right.Source.Extents;

            // Takes the union of both bounding boxes in plan. Left (0,0)-(10,5) and right
            // (8,2)-(20,7) give corners (0,0), (20,0), (20,7) and (0,7), listed counterclockwise.
            var minX = Math.Min(extL.MinPoint.X, extR.MinPoint.X);
            var minY = Math.Min(extL.MinPoint.Y, extR.MinPoint.Y);
            var maxX = Math.Max(extL.MaxPoint.X, extR.MaxPoint.X);
            var maxY = Math.Max(extL.MaxPoint.Y, extR.MaxPoint.Y);

            pl.ReplacePoints(new[]
            {
                new Point2d(minX, minY),
                new Point2d(maxX, minY),
                new Point2d(maxX, maxY),
                new Point2d(minX, maxY)
            });

            pl.Closed = true;
            pl.Color = Color.FromColor(System.Drawing.Color.Red);

            // A lightweight polyline lies at one elevation, so using the lower MinZ of the two
            // sides places it at their lowest point.
            pl.Elevation = Math.Min(s.Left.Source.MinZ, s.Right.Source.MinZ);
        }

        public void ClearAll()
        {
            using (var tw = doc.StartTransaction())
            {
                ClearAll(tw);
            }
        }

        public void ClearAll(TransactionWrapper tw)
        {
            if (!rectangleId.IsNull)
            {
                tw.GetObjectWrite<Entity>(rectangleId).Erase();
                // Reset so the next CreateOrUpdate creates a new rectangle instead of opening the
                // erased one.
                rectangleId = ObjectId.Null;
            }
        }
    }
}
