/*
 * Debug recording of outline and path tracking calculations. The event args carry the point lists
 * raised by OutlineCalculator, and VehicleMovementResult_Debug subscribes to those events and to a
 * tracker's PositionCalculated. It collects the layout iterations, the created layout, its error
 * and the last tracker arguments into one SingleIteration. CalculationFinished closes that record,
 * appends it to Iterations and starts a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autotrack.Models;
using Autotrack.Models.PathTracking;
using Autotrack.Models.OutlineCalculations;
using Autodesk.AutoCAD.Geometry;


namespace Autotrack.debugging
{
    public class LayoutIterationEventArgs:EventArgs
    {
        public int Iteration { get; set; }
        public IEnumerable<Point2d> CurrentPoints { get; set; }
        public IEnumerable<Point2d> Points { get; set; }
        public bool IsLast { get; set; }
        public Point2d SplitPoint { get; set; }
    }

    public class LayoutErrorEventArgs:EventArgs
    {
        public IEnumerable<Point2d> Points { get; set; }
        public Point2d SplitPoint { get; set; }
    }

    public class LayoutCreatedEventArgs:EventArgs
    {
        public IEnumerable<Point2d> LeftPoints { get; set; }
        public IEnumerable<Point2d> RightPoints { get; set; }
        public LayoutErrorEventArgs Error { get; set; } = null;
    }

    public class OutlineCalculatedEventArgs:EventArgs
    {
        public IEnumerable<Point2d> LeftPoints { get; set; }
        public IEnumerable<Point2d> RightPoints { get; set; }
    }


    public class SingleIteration
    {
        public LayoutCreatedEventArgs LayoutCreated { get; set; }
        public LayoutErrorEventArgs LayoutError { get; set; }
        public OutlineCalculatedEventArgs CreateOutline { get; set; }
        public TrackerArguments Track { get; set; }
        public List<LayoutIterationEventArgs> LayoutIterations = new List<LayoutIterationEventArgs>();
    }

    public class VehicleMovementResult_Debug
    {
        SingleIteration current;
        /// <summary>
        /// A static slot for a shared instance; nothing here assigns it.
        /// </summary>
        public static VehicleMovementResult_Debug Current { get; set; }
        public List<SingleIteration> Iterations { get; } = new List<SingleIteration>();
        PathTrackerBase currentTracker { get; set; }

        public VehicleMovementResult_Debug()
        {
            current = new SingleIteration();
        }

        public void InitializeOutline(OutlineCalculator source)
        {
            // Each call adds another set of handlers, so calling it twice for the same calculator
            // records every event twice.
            source.LayoutPointsIteration += Source_LayoutPointsIteration;
            source.LayoutPointsCalculated += Source_LayoutPointsCalculated;
            source.CalculationFinished += Source_CalculationFinished;
        }

        public void UpdateTracker(PathTrackerBase tracker)
        {
            // Detaching from the previous tracker keeps its later positions out of the current
            // record.
            if (currentTracker!=null)
                currentTracker.PositionCalculated -= Tracker_PositionCalculated;
            currentTracker = tracker;
            currentTracker.PositionCalculated += Tracker_PositionCalculated;
        }

        private void Source_CalculationFinished(OutlineCalculatedEventArgs obj)
        {
            current.CreateOutline = obj;
            // The finished record is kept and a new one begins, so events after this go to the
            // next iteration.
            Iterations.Add(current);
            current = new SingleIteration();
        }

        private void Source_LayoutPointsCalculated(LayoutCreatedEventArgs obj)
        {
            current.LayoutCreated = obj;
            // The error is copied out of the layout event so it is available directly on the
            // iteration.
            current.LayoutError = obj.Error;
        }

        private void Source_LayoutPointsIteration(LayoutIterationEventArgs obj)
        {
            current.LayoutIterations.Add(obj);
        }

        /// <summary>
        /// This overwrites any earlier value, so only the last position before the outline finishes
        /// is kept.
        /// </summary>
        void Tracker_PositionCalculated(TrackerArguments args) => current.Track = args;
    }
}
