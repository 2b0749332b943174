/*
 * Opens the slope-marking dialog, optionally with two polylines already chosen, and keeps
 * reopening it while the user asks for that. The 2d and 3d entry points check the entity types of
 * both polylines in a short transaction. They then pass to StartWithPolylines, which wraps the IDs
 * in PreselectedPolylines and adds a callback that locks the selection and, for 2d, sets the
 * higher side. StartGui builds a new view, command set and model on each pass. It carries the
 * user's state from the previous pass through a memento and loops only while the closed view has
 * Reopen set.
 */
using System;
using SlopeMarker.ViewModels;
using SlopeMarker.ViewModels.SlopeViews;
using SlopeMarker.Views;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using SlopeMarker.Markings.Models;

namespace SlopeMarker
{
    public class SlopeMarkerFacade
    {
        public static void StartGUIFor2d(Document doc, ObjectId leftPolyline, ObjectId rightPolyline,
            PathSectionSide higher,
            PathConfig config = null)
        {
            // The transaction is used only to read and check the two entities, and it is disposed
            // before the dialog opens.
            using (var tr = doc.StartTransaction())
            {
                var left = tr.GetObjectRead<Entity>(leftPolyline);
                var right = tr.GetObjectRead<Entity>(rightPolyline);

                // Both sides being lightweight Polylines passes this check. Otherwise both
                // sides being Polyline2d passes.
                if (left is Polyline && right is Polyline)
                {
                }
                else if (left is Polyline2d && right is Polyline2d)
                {
                }
                else
                {
                    // Mixed types end up here, for example one lightweight Polyline with one
                    // Polyline2d.
                    throw new NotSupportedException("Both polylines must be of same 2d type");
                }
            }

            StartWithPolylines(doc, leftPolyline, rightPolyline, true, higher, config);
        }

        public static void StartGUIFor3d(Document doc, ObjectId leftPolyline, ObjectId rightPolyline, PathConfig config = null)
        {
            using (var tr = doc.StartTransaction())
            {
                var left = tr.GetObjectRead<Entity>(leftPolyline);
                var right = tr.GetObjectRead<Entity>(rightPolyline);

                if (left is Polyline3d && right is Polyline3d)
                {
                }
                else
                {
                    throw new NotSupportedException("Both polylines must be 3d");
                }
            }

            // No higher side is passed for 3d, so the callback leaves HigherPolyline as the model
            // has it.
            StartWithPolylines(doc, leftPolyline, rightPolyline, false, config: config);
        }

        private static void StartWithPolylines(Document doc, ObjectId leftPolyline, ObjectId rightPolyline,
            bool is2d,
            PathSectionSide? higher = null,
            PathConfig config = null)
        {
            StartGui(doc, config, new PreselectedPolylines(leftPolyline, rightPolyline, shouldAdjustByUser: false,
                    is2d: is2d),
                m =>
                {
                    m.LockSelectedPolyline = true;
                    if (is2d)
                    {
                        // Left maps to SourceSideElements.Left, and any other value, Right
                        // included, maps to Right.
                        m.HigherPolyline = higher == PathSectionSide.Left
                            ? SourceSideElements.Left
                            : SourceSideElements.Right;
                    }
                });
        }

        public static void StartGui(Document doc, PathConfig config = null, PreselectedPolylines polylines = null)
        {
            StartGui(doc, config, polylines, m =>
            {
            });
        }

        private static void StartGui(Document doc, PathConfig config = null, PreselectedPolylines polylines = null,
            Action<SlopeViewModel> adjustModel = null)
        {
            config = config ?? new PathConfig();

            SlopeViewModelMemento previousModel = null;
            while (true)
            {
                var v = new SlopeView();
                var commands = new SlopeViewCommands(doc, v);
                var m = new SlopeViewModel(config);
                if (previousModel != null)
                {
                    // Restores what the user set in the previous pass, so a reopened dialog keeps
                    // its settings even though the view, commands and model are all new objects.
                    m.LoadMemento(previousModel);
                }

                // A false result ends the whole loop, so cancelling the selection returns without
                // showing the window.
                if (!commands.InitializeAndOptionallySelectPolylines(m, polylines))
                    return;

                // The callback runs after the polylines are initialized, so initialization cannot
                // overwrite what it sets. The next line then sets the lock from whether polylines
                // were passed, which for StartWithPolylines gives the same true.
                adjustModel?.Invoke(m);

                m.LockSelectedPolyline = polylines != null;

                m.InitializeCommands(commands);
                v.DataContext = m;
                // Blocks until the window closes, so the memento below reflects the user's final
                // state.
                Application.ShowModalWindow(v);

                previousModel = m.CreateMemento();
                if (!v.Reopen)
                    return;
            }
        }
    }
}
