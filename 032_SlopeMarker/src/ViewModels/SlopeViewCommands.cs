/*
 * Carries out the commands of the slope view. These select two polylines and work on clones of
 * them in model space, optionally let the user adjust them, calculate a path of sections, redraw
 * or zoom to single sections, and keep or discard the result.
 * InitializeAndOptionallySelectPolylines must run first, since it assigns the model and creates
 * the highlight and cut/fill managers the other commands use. DeleteSelected erases the clones,
 * while ClearCalculation disposes the calculated path and its markers.
 */
using System;
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using SlopeMarker.Markings.Services;
using SlopeMarker.ViewModels.SlopeViews;
using SlopeMarker.ViewModels.SlopeView;
using SlopeMarker.Services;
using CadPlugin.Common;
using SlopeMarker.Markings.Models;
using SlopeMarker.Views;

namespace SlopeMarker.ViewModels
{
    internal class SlopeViewCommands
    {
        #region Fields
        private Document doc;
        private SlopeViewModel model;
        private SelectedSectionMarker selectionMarker;
        private SelectedSectionHighlight highlightMarker;
        private CutFillDrawManager cutFillDrawManager;
        private readonly ISlopeViewNavigation viewNavigation;

        public SlopeViewCommands(Document doc, ISlopeViewNavigation viewNavigation)
        {
            this.doc = doc;
            this.viewNavigation = viewNavigation;
        }
        #endregion

        private void AssignModel(SlopeViewModel model)
        {
            this.model = model;
            highlightMarker = new SelectedSectionHighlight(model, doc);
            cutFillDrawManager = new CutFillDrawManager(doc, model);
        }

        /// <summary>
        /// Clones both curves into model space in one transaction and returns the new ids, so later
        /// edits and erasing touch only the copies.
        /// </summary>
        private static (ObjectId, ObjectId) Clone(Document doc, ObjectId id1, ObjectId id2)
        {
            using (var tr = doc.StartTransaction())
            {
                var cr1 = tr.GetObjectWrite<Curve>(id1);
                var cr2 = tr.GetObjectWrite<Curve>(id2);
                var cr1Clone = (Curve)cr1.Clone();
                var cr2Clone = (Curve)cr2.Clone();
                tr.AppendNewToModelSpace(cr1Clone);
                tr.AppendNewToModelSpace(cr2Clone);
                return (cr1Clone.Id, cr2Clone.Id);
            }
        }
        #region Commands
        /// <summary>
        /// Only call once!
        /// </summary>
        public bool InitializeAndOptionallySelectPolylines(SlopeViewModel model, PreselectedPolylines polylines = null)
        {
            AssignModel(model);

            // Without a preselection the user picks the pair; cancelling returns false with no
            // clones made, and new picks are always marked for user adjustment.
            if (polylines == null)
            {
                var selectService = new SelectPolylinesService();
                bool result = selectService.SelectLeftRight(doc);
                if (!result) return false;

                var leftCurveId = selectService.LeftPolyline.Id;
                var rightCurveId = selectService.RightPolyline.Id;

                polylines = new PreselectedPolylines(leftCurveId, rightCurveId, true, selectService.Is2d);
            }

            // Erases clones and results from any earlier run before new copies are made.
            DeleteSelected();
            ClearCalculation();
            var (leftId, rightId) = Clone(doc, polylines.Left, polylines.Right);

            // The dialog may swap the ids, so they are passed by reference and reread afterwards.
            if (polylines.ShouldAdjustByUser)
                AdjustPolylines(doc, ref leftId, ref rightId);

            double leftLength;
            double rightLength;

            using (var tr = doc.StartTransaction())
            {
                var cr1 = tr.GetObjectRead<Curve>(leftId);
                // The distance at the end parameter is the full curve length.
                leftLength = cr1.GetDistanceAtParameter(cr1.EndParam);
                var cr2 = tr.GetObjectRead<Curve>(rightId);
                rightLength = cr2.GetDistanceAtParameter(cr2.EndParam);
            }
            model.SetSelectedPolylines(new SelectedPolylineModel
            {
                Length = leftLength,
                PolylineId = leftId
            }, new SelectedPolylineModel
            {
                Length = rightLength,
                PolylineId = rightId
            }, polylines.Is2d
            );
            return true;
        }

        /// <summary>
        /// When user wants to change which polylines should be marked
        /// </summary>
        public void ExecuteSelectPolylines()
        {
            // Discards the current clones and results, then lets the navigation reopen the view
            // for a fresh selection.
            DeleteSelected();
            ClearCalculation();
            viewNavigation.CloseAndOpen();
        }
        public void ExecuteFocusPolyline(SelectedPolylineModel p)
        {
            doc.Editor.SetImpliedSelection(new[] { p.PolylineId });
            doc.ZoomToEntities(new[] { p.PolylineId }, 5);
        }
        public void ExecuteCalculate()
        {
            ClearCalculation();
            // HigherPolyline is null for 3D input, so no higher side is passed then.
            var path = MainService.Draw(doc, model.SelectedLeft.PolylineId, model.SelectedRight.PolylineId, model.CalculationConfig, model.DrawFrom.Side, model.HigherPolyline?.Side, drawOnHeight0: model.DrawOnHeight0);
            model.SetPath(path);
            cutFillDrawManager?.DrawColoredSections();
        }

        public void ExecuteToggleSectionSide(SectionViewModel m) 
        {
            var from = m.Source.CreatedEntities.CalculatedFrom;
            // Maps the value 0 to 1 and 1 to 0, so with two sides the section is redrawn from the
            // opposite one; Refresh then updates its DrawnFrom text.
            var to = (PathSectionSide)((int)(from + 1) % 2);
            MainService.RedrawSection(doc, m.Source, model.CalculationConfig, to);
            m.Refresh();
        }
        public void ExecuteFocusSection(SectionViewModel m) => FocusSection(m);
        public void ExecuteSectionChanged()
        {
            // Selection changes zoom only when AutoFocus is on; the explicit focus command always
            // zooms.
            if (!model.AutoFocus) return;
            var m = model.SelectedSection;
            FocusSection(m);
        }

        /// <summary>
        /// Zooms to the union of both sides' extents, enlarged by 20 percent. For example, x ranges
        /// 0..10 and 5..20 give minX 0 and maxX 20, centre x 10 and a width of 20 × 1.2 = 24.
        /// </summary>
        private void FocusSection(SectionViewModel s) 
        {
            if (s == null) return;

            var leftExt = s.Left.Source.Extents;
            var rightExt = s.Right.Source.Extents;

            var minX = Math.Min(leftExt.MinPoint.X, rightExt.MinPoint.X);
            var minY = Math.Min(leftExt.MinPoint.Y, rightExt.MinPoint.Y);
            var maxX = Math.Max(leftExt.MaxPoint.X, rightExt.MaxPoint.X);
            var maxY = Math.Max(leftExt.MaxPoint.Y, rightExt.MaxPoint.Y);

            var p = new Point2d((maxX + minX) / 2, (maxY + minY) / 2);

            double widthView = (maxX - minX);
            double heightView = (maxY - minY);

            //increase viewport slightly, so segments to not cover the whole screen
            const double toIncreaseBy = 0.2;
            widthView *= 1 + toIncreaseBy;
            heightView *= 1 + toIncreaseBy;

            doc.Editor.ZoomTo(p.To3d().FromCADPoint(), widthView, heightView);

            selectionMarker?.Update(s);
            highlightMarker?.Update(s);
        }
        public void ExecuteClearSections() => ClearCalculation();

        /// <summary>
        /// End of command
        /// </summary>
        public void ExecuteClose()
        {
            // Apply clears the model's selection, so the DeleteSelected below finds nothing
            // selected and the kept clones stay in the drawing.
            if (model.IsCalculated)
                if (MessageBox.Show("Keep calculated sections?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    ExecuteApply();

            selectionMarker?.ClearAll();
            highlightMarker?.ClearAll();
            ClearCalculation();
            DeleteSelected();
        }

        public void ExecuteApply()
        {
            // The path is disposed with true here, and ClearCalculation passes false, inside a
            // transaction token from the path's mediator.
            if (model.Source != null)
                using (var tr = doc.StartTransaction())
                using (model.Source.TransactionMediator.GetToken(tr))
                {
                    model.Source.Dispose(true);
                }

            // When drawing on height 0, flat copies of the selected polylines are added as well.
            if (model.DrawOnHeight0)
                ExecuteProject2d();

            ClearCalculation();
            model.ClearSelectedPolylines();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Uses an explicit commit, erases both clones, clears the selection and regenerates so the
        /// erased copies vanish from screen.
        /// </summary>
        private void DeleteSelected()
        {
            if (model.ArePolylinesSelected)
            {
                using (var tr = doc.StartTransaction(false))
                {
                    tr.GetObjectWrite<Entity>(model.SelectedLeft.PolylineId).Erase();
                    tr.GetObjectWrite<Entity>(model.SelectedRight.PolylineId).Erase();
                    tr.Commit();
                }
                model.ClearSelectedPolylines();
                doc.Editor.Regen();
            }
        }

        /// <summary>
        /// Path and marker entities are disposed in one transaction, and colored sections are
        /// deleted afterwards. The path is always reset to null, which empties Sections and makes
        /// IsCalculated false.
        /// </summary>
        public void ClearCalculation()
        {
            if (model.IsCalculated)
            {
                using (var tr = doc.StartTransaction())
                using (model.Source.TransactionMediator.GetToken(tr))
                {
                    model.Source.Dispose(false);
                    selectionMarker?.ClearAll(tr);
                    highlightMarker?.ClearAll(tr);
                }

                cutFillDrawManager?.DeleteColoredSections();
            }
            model.SetPath(null);
        }

        /// <summary>
        /// Reads the selected clones as 3D polylines and adds 2D polylines through their flattened
        /// points on the short-line layer, creating the layer first if needed.
        /// </summary>
        private void ExecuteProject2d()
        {
            if (!model.ArePolylinesSelected) return;

            doc.Database.AddLayerIfDoesntExist(model.CalculationConfig.LayerShortLine);
            using (var tr = doc.StartTransaction())
            {
                var l1 = tr.GetObjectRead<Polyline3d>(model.SelectedLeft.PolylineId);
                var l2 = tr.GetObjectRead<Polyline3d>(model.SelectedRight.PolylineId);

                var p1 = tr.CreateEntity<Polyline>(model.CalculationConfig.LayerShortLine);
                p1.AddPoints(l1.GetPoints(tr).Select(x => x.To2d()));

                var p2 = tr.CreateEntity<Polyline>(model.CalculationConfig.LayerShortLine);
                p2.AddPoints(l2.GetPoints(tr).Select(x => x.To2d()));
            }
        }

        /// <summary>
        /// Arbitrary input and an empty answer are accepted and the result is ignored; the prompt
        /// only holds the command open while the user pans and zooms.
        /// </summary>
        public void ExecuteAdjustView()
        {
            var promptKeywordOptions = new PromptKeywordOptions("Adjust view. Press Esc or Enter when done");
            promptKeywordOptions.AllowArbitraryInput = true;
            promptKeywordOptions.AllowNone = true;
            doc.Editor.GetKeywords(promptKeywordOptions);
        }
        private void AdjustPolylines(Document doc, ref ObjectId leftId, ref ObjectId rightId)
        {
            var source = AdjustPolylinesSource.Create(doc, leftId, rightId);
            var viewModel = new AdjustPolylines.AdjustPolylinesViewModel(source, doc);
            var view = new AdjustPolylinesView(viewModel);

            // The window is modal, so the ids read below already reflect any swap made in the
            // dialog.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalWindow(view);
            leftId = source.LeftId;
            rightId = source.RightId;
        }
        #endregion
    }
}
