/*
 * Runs the interactive marking command. The user picks a left and a right polyline, and also which
 * one is higher when both are 2D types. Both polylines are cloned into model space and adjusted in
 * a modal window, then split into sections at their crossings. Each section is then calculated,
 * adjusted, drawn and post-processed. The overload that takes object ids skips all prompts, and
 * RedrawSection re-runs a single section of an existing Path. Every Draw and RedrawSection call
 * starts its own transaction and hands a TransactionMediator token to it while entities are built.
 */
using MyUtilities.Extensions;
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using SlopeMarker.Markings.Models.Core;
using SlopeMarker.Markings.Services.PostProcessors;
using SlopeMarker.Trace;
using SlopeMarker.ViewModels.AdjustPolylines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace SlopeMarker.Markings.Services
{
    /// <summary>
    /// Stateless: every member is static and works only on the document and arguments it is given.
    /// </summary>
    class MainService
    {
        /// <summary>
        /// Draw list. Call 'EnsureEntities' before drawing.
        /// </summary>
        public static Path Draw(Document doc, PathConfig? config = null, PathSectionSide? drawFrom = null,
            DrawFilter filter = null)
        {
            // Without a config, diagnostics are drawn; a plain new PathConfig would leave them
            // off.
            config = config ?? new PathConfig { DrawDiagnostics = true };

            ObjectId leftPolylineId = ObjectId.Null;
            ObjectId rightPolylineId = ObjectId.Null;
            PathSectionSide? higherPolyline = null;
            // Returns null when the user cancels either selection or the higher-polyline prompt.
            if (!SelectPolylines(doc, ref leftPolylineId, ref rightPolylineId, ref higherPolyline))
            {
                return null;
            }

            (leftPolylineId, rightPolylineId) = Clone(doc, leftPolylineId, rightPolylineId);
            // The adjustment runs on the clones, so the picked polylines stay untouched. The
            // window may swap the ids, which is why they are passed by ref.
            AdjustPolylines(doc, ref leftPolylineId, ref rightPolylineId);

            PathSectionSide drawFromSafe;
            if (drawFrom.HasValue)
            {
                drawFromSafe = drawFrom.Value;
            }
            else
            {
                // Arbitrary input is refused and pressing Enter takes the default "left".
                var pko = new PromptKeywordOptions("Draw from polyline: ")
                {
                    AllowArbitraryInput = false
                };
                pko.Keywords.Add("left");
                pko.Keywords.Add("right");
                pko.Keywords.Default = "left";

                var result = doc.Editor.GetKeywords(pko);
                if (result.Status != PromptStatus.OK)
                {
                    return null;
                }

                // Any keyword other than "left" maps to Right.
                drawFromSafe = result.StringResult == "left" ? PathSectionSide.Left : PathSectionSide.Right;
            }

            return Draw(doc, leftPolylineId, rightPolylineId, config, drawFromSafe, higherPolyline, filter);
        }

        private static (ObjectId, ObjectId) Clone(Document doc, ObjectId leftId, ObjectId rightId)
        {
            using (var tw = doc.StartTransaction())
            {
                Curve leftCurve = tw.GetObjectWrite<Curve>(leftId);
                Curve rightCurve = tw.GetObjectWrite<Curve>(rightId);

                // The clones get valid ids only after they are appended to model space below, so
                // the ids are read after AppendNewToModelSpace.
                Curve? clonedLeft = (Curve)leftCurve.Clone();
                Curve? clonedRight = (Curve)rightCurve.Clone();

                tw.AppendNewToModelSpace(clonedLeft);
                tw.AppendNewToModelSpace(clonedRight);

                return (clonedLeft.Id, clonedRight.Id);
            }
        }

        private static void AdjustPolylines(Document doc, ref ObjectId leftId, ref ObjectId rightId)
        {
            var source = ViewModels.SlopeView.AdjustPolylinesSource.Create(doc, leftId, rightId);
            var viewModel = new AdjustPolylinesViewModel(source, doc);
            var view = new Views.AdjustPolylinesView(viewModel);

            // ShowModalWindow blocks until the view closes, so the ids read afterwards reflect the
            // user's final choice in the window.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalWindow(view);

            leftId = source.LeftId;
            rightId = source.RightId;
        }

        /// <summary>
        /// Both ids must refer to polylines of the same kind: two Polyline3d, two Polyline2d or two
        /// Polyline. Any other pair prints a message and returns null.
        /// </summary>
        public static Path Draw(Document doc, ObjectId leftId, ObjectId rightId, PathConfig config,
            PathSectionSide drawFrom,
            PathSectionSide? higherSide = default, DrawFilter? filter = default, bool drawOnHeight0 = false)
        {
            using var tw = doc.StartTransaction();

            var sectionBuilder = new SectionBuilderService();
            var left = tw.GetObjectRead<Curve>(leftId);
            var right = tw.GetObjectRead<Curve>(rightId);
            IHeightSectionManager? heightSectionManager = null;

            var entitiesManager = new TransactionMediator();
            var sections = new List<PathSection>();

            // The token ties the mediator to this transaction while sections and the path are
            // created; the sections keep the mediator for later redraws.
            using (entitiesManager.GetToken(tw))
            {
                // 3D polylines carry their own heights, so HeightManager3d needs no higher side.
                // Both 2D kinds require higherSide and throw NotSupportedException without it.
                if (left is Polyline3d p1 && right is Polyline3d p2)
                {
                    heightSectionManager = new HeightManager3d();
                    sections = sectionBuilder.Execute(entitiesManager, p1, p2);
                }
                else if (left is Polyline2d pl1 && right is Polyline2d pl2)
                {
                    if (higherSide == null)
                    {
                        throw new NotSupportedException("Higher side for Polyline2d must be set.");
                    }

                    // The alternating 2D manager is given the id of whichever polyline was chosen
                    // as higher.
                    heightSectionManager =
                        new HeightManager2dAlternating(higherSide == PathSectionSide.Left ? leftId : rightId);
                    sections = sectionBuilder.Execute(entitiesManager, pl1, pl2);
                }
                else if (left is Polyline pol1 && right is Polyline pol2)
                {
                    if (higherSide == null)
                    {
                        throw new NotSupportedException("Higher side for Polyline must be set.");
                    }

                    heightSectionManager =
                        new HeightManager2dAlternating(higherSide == PathSectionSide.Left ? leftId : rightId);
                    sections = sectionBuilder.Execute(entitiesManager, pol1, pol2);
                }
                else
                {
                    doc.Editor.WriteMessage("Objects must be of same type!\n");
                    return null;
                }

                var path = PathBuilderService.Create(sections, entitiesManager);
                // Higher-section data is set on all sections before any is drawn, because
                // RedrawSection compares drawFrom with section.HigherPolyline.
                heightSectionManager.SetHigherSection(path.Sections);
                foreach (var section in path.Sections)
                {
                    // Each RedrawSection starts its own transaction while this outer one is still
                    // open.
                    RedrawSection(doc, section, config, drawFrom, filter, drawOnHeight0);
                }

                return path;
            }
        }

        public static void RedrawSection(Document doc, PathSectionWrapper section, PathConfig config,
            PathSectionSide drawFrom, DrawFilter? filter = null, bool drawOnHeight0 = false)
        {
            // A null filter becomes an empty DrawFilter, which draws every point.
            filter ??= new DrawFilter();

            using var tw = doc.StartTransaction();
            using var token = section.TransactionManager.GetToken(tw);

            // Calculate
            var calculationService = new IntersectionsCalculationService();

            // A fresh SectionEntities records the side it was calculated from. Replace below swaps
            // it in for the section's previous entities, so a redraw does not keep entities from
            // the old run.
            var sectionEntities = new SectionEntities(doc) { CalculatedFrom = drawFrom };

            List<LinePointResult>
                results = calculationService.CalculateFor(tw, config.LineStep, section.Section, drawFrom, sectionEntities,
                    config.DrawDiagnostics);
            section.Replace(sectionEntities);

            // Adjust lines
            var lineAdjuster = new LineAdjustService(tw, section.Section, drawFrom, sectionEntities);
            // The same results list is processed by the adjuster before the drawer and
            // post-processors read it. The adjuster is disposed explicitly rather than with using.
            lineAdjuster.ProcessPoints(results);
            lineAdjuster.Dispose();

            // Draw
            var drawer = new LineDrawerService(tw, config, sectionEntities, section.Section);
            // Short lines are drawn in the "higher" manner only when drawing starts from the
            // section's higher polyline.
            bool higher = drawFrom == section.HigherPolyline;
            drawer.DrawShortLines(results, higher, filter, drawOnHeight0);

            // Post calculation
            PostCalculationService.Current.Apply(section.Section, results, sectionEntities, filter);
        }


        private static bool SelectPolylines(Document doc, ref ObjectId leftPolylineId, ref ObjectId rightPolylineId,
            ref PathSectionSide? higherPolyline)
        {
            var peo = new PromptEntityOptions("Select Left polyline:");
            peo.SetRejectMessage("Not a polyline!");
            // The true flag makes each class an exact match, so only these three polyline types
            // can be picked.
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Polyline2d), true);
            peo.AddAllowedClass(typeof(Polyline3d), true);

            var per = doc.Editor.GetEntity(peo);
            if (per.Status != PromptStatus.OK)
            {
                return false;
            }

            leftPolylineId = per.ObjectId;

            // The same options object is reused for the second pick; only the prompt text changes.
            peo.Message = "Select Right polyline:";
            per = doc.Editor.GetEntity(peo);

            if (per.Status != PromptStatus.OK)
            {
                return false;
            }

            rightPolylineId = per.ObjectId;

            bool requiresHigher = false;
            using (var tw = doc.StartTransaction())
            {
                var lpl = tw.GetObjectRead<Entity>(leftPolylineId);
                var rpl = tw.GetObjectRead<Entity>(rightPolylineId);

                // Only pairs of the same 2D kind need a higher side. 3D pairs and mixed pairs are
                // not asked here, and mixed pairs are refused later in Draw.
                if ((lpl is Polyline2d && rpl is Polyline2d) || (lpl is Polyline && rpl is Polyline))
                {
                    requiresHigher = true;
                }
            }

            if (requiresHigher)
            {
                var pko = new PromptKeywordOptions("Select higher polyline: ")
                {
                    AllowArbitraryInput = false
                };
                pko.Keywords.Add("left");
                pko.Keywords.Add("right");
                pko.Keywords.Default = "left";

                var result = doc.Editor.GetKeywords(pko);
                if (result.Status != PromptStatus.OK)
                {
                    return false;
                }

                higherPolyline = result.StringResult == "left" ? PathSectionSide.Left : PathSectionSide.Right;
            }
            else
            {
                // Cleared explicitly so a caller's earlier value does not leak into a 3D or mixed
                // selection.
                higherPolyline = null;
            }

            return true;
        }
    }
}
