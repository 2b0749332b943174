/*
 * Builds the swept outer border of a vehicle combination as a left and a right point list that
 * grow as the combination moves. Each Calculate call first runs GetCurrentLayoutPoints, which
 * merges the per-part outlines of the current position into one loop by walking AutoCAD polylines
 * between their crossings. It then cuts that loop at a split point into a left and a right layout.
 * Two tasks run calculateOutline, one per side, merging each layout with that side's previous test
 * points and moving points that are behind the vehicle into the side's processed list.
 * Intersection sorting and polyline disposal go to the UI thread through ThreadManager, and the
 * debug events fire only when diagnostics are on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autotrack.Exceptions;
using Autotrack.Helpers;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleModels;
using Autotrack.Models.Vehicles;
using MyLog;
using MyUtilities.Geometry;
using Ninject;
using System.Diagnostics;
using Autodesk.AutoCAD.Geometry;
using System.ComponentModel.Design;
using Autodesk.AutoCAD.DatabaseServices;
using System.Linq.Expressions;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;

namespace Autotrack.Models.OutlineCalculations
{
    /// <summary>
    /// Holds one SingleSideData per side; their state persists between Calculate calls, so each
    /// call builds on the test points left by the previous one.
    /// </summary>
    public class OutlineCalculator
    {
        private ComplexVehicle complexVehicle;
        /// <summary>
        /// Parts of the combination in the enumeration order of the ComplexVehicle; index i here
        /// pairs with Data[i] of both side data objects.
        /// </summary>
        private Vehicle[] vehicles;
        /// <summary>
        /// Last part of the combination; every calculateOutline call sets the side normal from it.
        /// </summary>
        private Vehicle lastVehicle;
        private SingleSideData leftSideData;
        private SingleSideData rightSideData;
        /// <summary>
        /// Runs delegates on the UI thread; GetCurrentLayoutPoints sends its polyline sorting and
        /// disposal there.
        /// </summary>
        private ThreadManager thread;

        public event Action<Autotrack.debugging.LayoutIterationEventArgs> LayoutPointsIteration;
        public event Action<Autotrack.debugging.LayoutCreatedEventArgs> LayoutPointsCalculated;
        public event Action<Autotrack.debugging.OutlineCalculatedEventArgs> CalculationFinished;

        /// <summary>
        /// Points already moved out of the test lists; calculateOutline only appends to these.
        /// </summary>
        public IReadOnlyList<Point2d> ProcessedPointsLeft => leftSideData.ProcessedPoints;
        public IReadOnlyList<Point2d> ProcessedPointsRight => rightSideData.ProcessedPoints;
        /// <summary>
        /// Points still open to merging with the next layout; calculateOutline replaces them at the
        /// end of each merge.
        /// </summary>
        public IReadOnlyList<Point2d> CurrentPointsLeft => leftSideData.LastTestPoints;
        public IReadOnlyList<Point2d> CurrentPointsRight => rightSideData.LastTestPoints;

        /// <summary>
        /// Debug only
        /// </summary>
        private bool DebugEnabled { get; set; } = false;



        //MAIN CALCULATE METHODS
        //---------------------------------------------------------------------------
        public OutlineCalculator(ComplexVehicle vehicle)
        {
            thread = myPlugin.DI.Get<ThreadManager>();
            complexVehicle = vehicle;
            // The array order decides which part's outline GetCurrentLayoutPoints merges first.
            vehicles = vehicle.ToArray();
            lastVehicle = vehicles.Last();
            leftSideData = new SingleSideData(Side.Left, vehicle);
            rightSideData = new SingleSideData(Side.Right, vehicle);

            // When DIAGNOSE_ON is set, the three debug events receive the intermediate point
            // lists.
            if (myPlugin.DI.Get<GlobalSettings>().DIAGNOSE_ON)
            {
                DebugEnabled = true;
            }
        }

        /// <summary>
        /// Wraps one vehicle into a one-element array; DebugEnabled stays false with this
        /// constructor.
        /// </summary>
        [Obsolete]
        public OutlineCalculator(Vehicle vehicle)
        {
            vehicles = Enumerable.Repeat<Vehicle>(vehicle, 1).ToArray();
            lastVehicle = vehicles.Last();
            leftSideData = new SingleSideData(Side.Left, vehicle);
            rightSideData = new SingleSideData(Side.Right, vehicle);
        }

        /// <summary>
        /// Resets both sides through SingleSideData.Restart; the vehicle array is kept, so the same
        /// combination can be traced again.
        /// </summary>
        public void Restart()
        {
            leftSideData.Restart();
            rightSideData.Restart();
        }

        /// <summary>
        /// Returns a new list of processed points followed by current test points for one side; any
        /// side other than Left or Right throws NotSupportedException.
        /// </summary>
        public List<Point2d> GetAllPoints(Side side)
        {
            switch (side)
            {
                case Side.Left:return ProcessedPointsLeft.Concat(CurrentPointsLeft).ToList();
                case Side.Right:return ProcessedPointsRight.Concat(CurrentPointsRight).ToList();
                default:
                    throw new NotSupportedException();
            }
        }

        bool checkForDoubles(List<Point2d> pts)
        {
            return false;
        }
        /// <summary>
        /// Logs the message and stack trace of any exception from the calculation, then rethrows it
        /// with throw; so the caller sees the original stack.
        /// </summary>
        public void Calculate()
        {
            try
            {
                innerCalculate();
            }
            catch (Exception ex)
            {
                string message = "Exception occured during Outline calculation!\n" + ex.Message +"\n"+ ex.StackTrace+"\n";
              
                MyTraceSource.Error(message);
                throw;
            }
        }

        /// <summary>
        /// Order of steps: build the current layout, reject null or oversized layouts, then merge
        /// both sides in parallel.
        /// </summary>
        private void innerCalculate()
        {
            GetCurrentLayoutPoints(out List<Point2d> leftPoints, out List<Point2d> rightPoints);
            // Both lists are null when GetCurrentLayoutPoints did not find the split point in the
            // merged loop.
            if (leftPoints == null || rightPoints == null)
            {
                Debug.WriteLine("Outline points are null");
                if (DebugEnabled) CalculationFinished?.Invoke(new Autotrack.debugging.OutlineCalculatedEventArgs());
                return;
            }

            // Above 5000 points on either side, the layout is shown as a warning and logged, and
            // no merging happens for this position, so both sides keep their previous points.
            if (leftPoints.Count > 5000 || rightPoints.Count > 5000)
            {
                string message = $"Layout point count increased drastically L/R={leftPoints.Count}/{rightPoints.Count}\n" +
                    $"Outline at this position may not match vehicle movement";
                MessageBox.Show(message, "Outline error", MessageBoxButton.OK, MessageBoxImage.Warning);
                MyTraceSource.Error(message);
                if (DebugEnabled) CalculationFinished?.Invoke(new Autotrack.debugging.OutlineCalculatedEventArgs());
                return;
            }

            // Each task reads and writes only its own SingleSideData plus the shared lastVehicle,
            // which is why left and right can be merged at the same time.
            Action rightCalc = () => calculateOutline(rightSideData, rightPoints);
            ThreadManager thrd = myPlugin.DI.Get<ThreadManager>();
            Task task0 = Task.Factory.StartNew(rightCalc);

            Action leftCalc = () => calculateOutline(leftSideData, leftPoints);
            Task task1 = Task.Factory.StartNew(leftCalc);

            try
            {
                // WaitAll wraps any task failure in an AggregateException.
                Task.WaitAll(task0, task1);
                // A side whose merged list grew past 5000 points is set back to this position's
                // raw layout for that side, after a message box and a log entry.
                if (leftSideData.LastTestPoints.Count > 5000)
                {
                    string message = $"Outline (left) calculation problem.\r\nOutline could be wrong at current position.";
                    MessageBox.Show(message);
                    message = $"Left outline current points are out of range {leftSideData.LastTestPoints.Count}!\r\n";  
                    MyTraceSource.Error(message);
                    leftSideData.LastTestPoints = leftPoints;       //set to much lower value to display orange line correctly               
                }
                if (rightSideData.LastTestPoints.Count > 5000)
                {
                    string message = $"Outline (right) calculation problem.\r\nOutline could be wrong at current position.";
                    MessageBox.Show(message);
                    message = $"Right outline current points are out of range {rightSideData.LastTestPoints.Count}!\r\n";                   
                    MyTraceSource.Error(message);
                    rightSideData.LastTestPoints = rightPoints;     //set to much lower value to display orange line correctly
                }
            }
            catch (AggregateException ex)
            {
                // Returning false for every inner exception makes Handle throw a new
                // AggregateException holding all of them; the finally block still raises
                // CalculationFinished before the exception reaches Calculate.
                ex.Handle(e => {
                    return false; });
            }

            finally
            {
                if (DebugEnabled)
                {
                    // Reports whichever test points the sides hold at this moment, also when a
                    // task failed.
                    var args = new Autotrack.debugging.OutlineCalculatedEventArgs()
                    {
                        LeftPoints = leftSideData.LastTestPoints,
                        RightPoints = rightSideData.LastTestPoints,
                    };
                    CalculationFinished?.Invoke(args);
                }
            }
        }

        /// <summary>
        /// For the first part it forms a closed loop from its left positions followed by its right
        /// positions in reverse. For each later part it builds the same kind of loop and merges it
        /// with the loop so far by walking between their intersections. splitPoint follows where
        /// the left half ends in the loop, and the final loop is cut there into the two out lists.
        /// </summary>
        private void GetCurrentLayoutPoints(out List<Point2d> leftPoints, out List<Point2d> rightPoints)
        {
            List<Point2d> outPoints = new List<Point2d>();
            leftPoints = rightPoints = null;
            Point2d currTrailerSplitPointLeftRight = new Point2d();
            Point2d prevTrailerSplitPointLeftRight = new Point2d();
            Point2d splitPoint = new Point2d();
            int i = 0;
            List<Point2d> loopList;
            // Assumes leftSideData.Data, rightSideData.Data and vehicles have the same count,
            // since index i addresses all three.
            for (; i < leftSideData.Data.Count; i++)
            {
                loopList = null;
                SingleVehicleData lv = leftSideData.Data[i];
                var positions = GetPositions(lv, vehicles[i]);
                Vehicle centralVehicle = vehicles[i];

                // Left positions then reversed right positions: the loop runs down the left side
                // and back up the right, so the last right position lands right after the left
                // ones and serves as the split point.
                if (i == 0)
                {
                    outPoints.AddRange(positions);
                    var rightPoints3 = GetPositions(rightSideData.Data[i], vehicles[i]).ToList();
                    prevTrailerSplitPointLeftRight = positions[positions.Length - 1];
                    currTrailerSplitPointLeftRight = rightPoints3[rightPoints3.Count - 1];
                    splitPoint = rightPoints3[rightPoints3.Count - 1];

                    rightPoints3.Reverse();
                    outPoints.AddRange(rightPoints3.ToArray());
                    loopList = new List<Point2d>(outPoints);

                    // Only a part that tows a further part gets hitch points.
                    if ((i + 1) < leftSideData.Data.Count)
                    {
                        if (centralVehicle.Dimensions.IsAttachBehindVehicle)
                        {
                            Dimensions dims = centralVehicle.Dimensions;
                            // Distance from the part's rear box edge to its hitch is
                            // |RearAttachDistance|, plus |RearLength| when RearLength is negative,
                            // otherwise minus RearLength. For RearAttachDistance -1.5 and
                            // RearLength 0.5 this gives 1.0; for RearLength -0.3 it gives 1.8.
                            double dist = Math.Abs(dims.RearAttachDistance);
                            if (dims.RearLength < 0.0)
                                dist += Math.Abs(dims.RearLength);

                            else
                                dist -= dims.RearLength;

                            //Here we need length from current vehicle box to attach point got from trailer
                            MyUtilities.Geometry.Vector2d direction = centralVehicle.Position.Direction;
                            // The rear direction is scaled to dist plus 0.02, so the hitch points
                            // land slightly past the attach point.
                            direction = direction.Negate();
                            MyUtilities.Geometry.Vector2d vector = direction.GetUnitVector() * (dist + 0.02);
                            // rightPoints3 is already reversed here, so First() is the last right
                            // position; its shifted copy becomes the new split point.
                            Point2d pt = rightPoints3.First().Add(vector.ToCADVector());

                            splitPoint = pt;
                            // Both inserts use index positions.Length, so the second pushes the
                            // first back, giving left positions, shifted left point, shifted right
                            // point, then the right side.
                            loopList.Insert(positions.Length, pt);

                            pt = positions.Last().Add(vector.ToCADVector());
                            loopList.Insert(positions.Length, pt);
                            prevTrailerSplitPointLeftRight = pt;
                            currTrailerSplitPointLeftRight = splitPoint;
                        }
                    }
                    // With hitch points the first loop is loopList; without them loopList is a
                    // plain copy of outPoints.
                    outPoints = loopList;
                }
                else
                {
                    // previousPl holds the loop built so far and stays open; currentPl holds this
                    // part's loop and is closed below.
                    Polyline currentPl = new Polyline();
                    Polyline previousPl = new Polyline();
                    try
                    {
                        previousPl.AddPoints(outPoints.ToArray());
                        loopList = new List<Point2d>();
                        loopList.AddRange(positions);


                        //Right side
                        Point2d[] rightPoints2 = GetPositions(rightSideData.Data[i], centralVehicle);

                        // LINQ Reverse returns a reversed copy, so rightPoints2 keeps its order
                        // and its Last() is the last right position, the first point of the right
                        // half.
                        loopList.AddRange(rightPoints2.Reverse().ToArray());

                        splitPoint = rightPoints2.Last();


                        // A negative FrontLength extends the loop forward by |FrontLength| plus
                        // 0.02 at both ends: one point before the first left position and one
                        // after the first right position, at the loop's end.
                        if (centralVehicle.Dimensions.FrontLength < 0.0)
                        {
                            double dist = Math.Abs(centralVehicle.Dimensions.FrontLength);
                            MyUtilities.Geometry.Vector2d direction = centralVehicle.Position.Direction;
                            MyUtilities.Geometry.Vector2d vector = direction.GetUnitVector() * (dist + 0.02);
                            loopList.Insert(0, loopList.First().Add(vector.ToCADVector()));
                            loopList.Add(rightPoints2.First().Add(vector.ToCADVector()));
                        }

                        if ((i + 1) < leftSideData.Data.Count)
                        {
                            if (centralVehicle.Dimensions.IsAttachBehindVehicle)
                            {
                                Dimensions dims = centralVehicle.Dimensions;
                                double dist = Math.Abs(dims.RearAttachDistance);
                                if (dims.RearLength < 0.0)
                                    dist += Math.Abs(dims.RearLength);

                                else
                                    dist -= dims.RearLength;

                                MyUtilities.Geometry.Vector2d direction = centralVehicle.Position.Direction;
                                direction = direction.Negate();
                                MyUtilities.Geometry.Vector2d vector = direction.GetUnitVector() * (dist + 0.02);
                                Point2d pt = rightPoints2.Last().Add(vector.ToCADVector());
                                splitPoint = pt;
                                // The front extension point at index 0 shifts the left positions
                                // by one, so the hitch points go one place later.
                                int hitchIndex = positions.Length + (centralVehicle.Dimensions.FrontLength < 0.0 ? 1 : 0);
                                loopList.Insert(hitchIndex, pt);

                                pt = positions.Last().Add(vector.ToCADVector());
                                loopList.Insert(hitchIndex, pt);
                                prevTrailerSplitPointLeftRight = pt;
                                currTrailerSplitPointLeftRight = splitPoint;
                            }
                        }

                        // Closing currentPl lets the walk below wrap from its last vertex back to
                        // its first.
                        currentPl.AddPoints(loopList);
                        currentPl.Closed = true;

                        // Intersections of the current loop with the loop so far; the merge needs
                        // at least one.
                        var pl = PolylineIntersection.IntersectWith(previousPl, currentPl, Intersect.OnBothOperands);

                        //if at begining we dont have split point try to find it.
                        if (pl.Count == 0)
                        {
                            if (centralVehicle.Dimensions.FrontLength < 0.0)
                            {
                                double dist = Math.Abs(centralVehicle.Dimensions.FrontLength) + 0.1;

                                Vector2d vector = positions.ElementAt(1).GetVectorTo(positions.ElementAt(0)).GetNormal();
                                Point2d middle = positions.ElementAt(0).Add(vector * dist);
                                loopList.Insert(0, middle);

                                Point2d third = rightPoints2.ElementAt(0).Add(vector * dist);
                                loopList.Add(third);                                    
                            }
                        }

                        // A part whose loop does not cross the loop so far cannot be merged; the
                        // exception aborts the whole layout and reaches Calculate.
                        if (pl.Count == 0) throw new NotSupportedException("Trailer must have intersection to front vehicle!");

                        Polyline[] polyLine2s = new Polyline[] { previousPl, currentPl };
                        // outPoints is rebuilt from scratch as the merged loop.
                        outPoints = new List<Point2d>();

                        Point2d[] intersectionPoints = null;

                        // intersectionPoints is read right after this call, so the walk below
                        // relies on RunOnUiThread completing the delegate before it returns.
                        thread.RunOnUiThread(() =>
                        {
                            //select all points of intersection that are ordered correctly
                            intersectionPoints = SortIntersectionPoints(previousPl, pl);
                            //from points that are ordered correctly remove excessive points that are not needed
                            intersectionPoints = removeExtraIntersectionPoints(currentPl, intersectionPoints);
                        });


                        //iterate intersections and add points on each polyline between them. This gets us every 
                        // 'connected piece' of two polylines
                        for (int j = 0; j < intersectionPoints.Length; j++)
                        {
                            // Even crossings take vertices from the loop so far, odd crossings
                            // from the current loop. For each crossing, the vertices from just
                            // after the previous crossing's segment up to the segment holding this
                            // crossing are added, wrapping by vertex count.
                            Point2d pt = intersectionPoints[j];
                            int which = j % 2;
                            Polyline pl2 = polyLine2s[which];
                            // The integer part of a polyline parameter is the index of the
                            // segment's start vertex, so endPoint is the first vertex past the
                            // crossing.
                            double par = pl2.GetParameterAtPoint(pt.To3d());
                            int endPoint = (int)par + 1;

                            int length = endPoint;
                            int start = 0;
                            if (j > 0)
                            {
                                Point2d last = intersectionPoints[j - 1];
                                double previousPar = pl2.GetParameterAtPoint(last.To3d());
                                start = (int)previousPar + 1;
                                start %= pl2.NumberOfVertices;

                                // Wrap case: with 8 vertices, a previous crossing at 5.3 and this
                                // one at 2.4, start is 6 and length is (8 + 3) - 6 = 5, taking
                                // vertices 6, 7, 0, 1, 2.
                                if (par < previousPar)
                                {
                                    length = (pl2.NumberOfVertices + endPoint) - ((int)previousPar + 1);
                                }
                                else length -= start;
                            }

                            if (j == 0 && endPoint == start)
                                endPoint = (start + 1) % pl2.NumberOfVertices;

                            for (int ii = 0; ii < length; ii++)
                            {
                                outPoints.Add(pl2.GetPoint2dAt(start));
                                start = (start + 1) % pl2.NumberOfVertices;
                            }

                            // The crossing point is added unless it lies within 0.0001 of the last
                            // added vertex.
                            if (outPoints.Last().GetVectorTo(pt).Length > 0.0001)
                                outPoints.Add(pt);

                            checkForDoubles(outPoints);
                        }

                        // After an odd number of crossings the walk ends on the current loop
                        // (index 1), after an even number on the loop so far; that polyline's
                        // vertices past the last crossing finish the merged loop, with no wrap.
                        int whichColor = intersectionPoints.Length % 2;
                        Polyline pl3 = polyLine2s[whichColor];
                        Point2d lastInt = intersectionPoints[intersectionPoints.Length - 1];
                        double lastPar = pl3.GetParameterAtPoint(lastInt.To3d());
                        int x = (int)lastPar;
                        int end = x + 1;
                        for (int y = end; y < pl3.NumberOfVertices; y++)
                            outPoints.Add(pl3.GetPoint2dAt(y));
                    }
                    finally
                    {
                        ThreadManager uiThread = myPlugin.DI.Get<ThreadManager>();
                        // Disposal runs on the UI thread, also when the merge threw.
                        uiThread.RunOnUiThread(() =>
                        {
                            currentPl.Dispose();
                            previousPl.Dispose();
                        });
                    }
                }

                // Per-part debug event with this part's loop, the merged loop and the split point.
                if (DebugEnabled)
                {
                    var args = new Autotrack.debugging.LayoutIterationEventArgs()
                    {
                        Iteration = i,
                        IsLast = (i == leftSideData.Data.Count - 1),
                        CurrentPoints = loopList.ToList(),
                        Points = outPoints.ToList(),
                        SplitPoint = splitPoint
                    };
                    LayoutPointsIteration?.Invoke(args);
                }
            }

            //splitting left/right outline
            for (int j = 0; j < outPoints.Count; j++)
            {
                Point2d pt = outPoints[j];
                if (pt == splitPoint)
                {
                    leftPoints = outPoints.Take(j).ToList();
                    rightPoints = outPoints.Skip(j).ToList();
                    break;
                }
            }
            // Reversing the left list makes both lists start at the split end of the loop.
            leftPoints?.Reverse();

            if (DebugEnabled)
            {
                Autotrack.debugging.LayoutErrorEventArgs error = null;
                // A missing split point is reported as an error that carries the whole loop.
                if (leftPoints == null)
                {
                    error = new Autotrack.debugging.LayoutErrorEventArgs()
                    {
                        Points = outPoints.ToList(),
                        SplitPoint = splitPoint,
                    };
                }

                var args = new Autotrack.debugging.LayoutCreatedEventArgs()
                {
                    LeftPoints = leftPoints?.ToList(),
                    RightPoints = rightPoints?.ToList(),
                    Error = error,
                };
                LayoutPointsCalculated?.Invoke(args);
            }
        }

        /// <summary>
        /// Merges one side's new layout with the side's previous test points, both taken as open
        /// polylines, and stores the result as the new test points. Points that end up behind the
        /// vehicle move to ProcessedPoints, which keeps the test list short.
        /// </summary>
        private void calculateOutline(SingleSideData data, List<Point2d> pts)
        {
            data.SetVehicleNormal(lastVehicle);

            // With no previous test points, the layout is taken as it is.
            if (data.LastTestPoints.Count == 0)
                data.LastTestPoints = pts;

            else
            {
                using (Polyline prevPoly = new Polyline(), loopPl = new Polyline())
                {
                    loopPl.AddPoints(pts);
                    prevPoly.AddPoints(data.LastTestPoints);

                    // Whether the new layout and the previous test points cross decides between
                    // the two branches below.
                    Point3dCollection interPt = PolylineIntersection.IntersectWith(loopPl, prevPoly, Intersect.OnBothOperands);
                    int prevPlegth = prevPoly.NumberOfVertices;
                    Point2d prevVeh1 = prevPoly.GetPoint2dAt(0);
                    Point2d prevVeh2 = prevPoly.GetPoint2dAt(1);
                    int veh1Length = loopPl.NumberOfVertices;
                    Point2d veh1Pt1 = loopPl.GetPoint2dAt(0);
                    Vector2d vectA1 = prevVeh1.GetVectorTo(prevVeh2);
                    Vector2d vectB1 = prevVeh1.GetVectorTo(veh1Pt1);
                    double dOrientation = CADGraphicsConverter.FromCADVector(vectA1).GetAngleDeg(CADGraphicsConverter.FromCADVector(vectB1));
                    List<Point2d> finalPoints = new List<Point2d>();

                    //NO INTERSECTION BETWEEN PREVIOUS AND PRESENT LAYOUT
                    #region NO_INTERSECTION
                    if (interPt.Count == 0)
                    {
                        MyUtilities.Geometry.Vector2d diff = CADGraphicsConverter.FromCADVector(veh1Pt1.GetVectorTo(prevPoly.GetPoint2dAt(0)));
                        
                        //add Prev. points
                        for (int j = 0; j < prevPoly.NumberOfVertices; j++)
                            finalPoints.Add(prevPoly.GetPoint2dAt(j));

                        checkForDoubles(finalPoints);
                        
                        // Without crossings, the previous points are kept whole and only the new
                        // layout's last point is appended, unless it lies within 0.0001 of the
                        // previous last point.
                        Point2d last = loopPl.GetPoint2dAt(loopPl.NumberOfVertices - 1);
                        if (finalPoints.Last().GetVectorTo(last).Length > 0.0001)
                            finalPoints.Add(loopPl.GetPoint2dAt(loopPl.NumberOfVertices - 1));

                        checkForDoubles(finalPoints);


                        // Leading points behind the vehicle move to ProcessedPoints; at least two
                        // stay.
                        postProcessPointsBehind(finalPoints, data, veh1Pt1, 0);
                    }
                    #endregion

                    else
                    {
                        bool newLayoutMoreOut = false;
                        // newLayoutMoreOut tells which polyline is further out at the start. It decides
                        // whether the first point comes from the previous outline, and which
                        // polyline supplies the even crossings.
                        newLayoutMoreOut = data.IsSegmentPl1MoreOut(loopPl, prevPoly, interPt);

                        // parityMatches is true when the crossing count and its parity match. When it is
                        // false, the walk ends on the wrong polyline, and the new layout's last
                        // point closes the border.
                        bool parityMatches = interPt.Count % 2 == (newLayoutMoreOut ? 0 : 1);
                        
                        //add first point
                        if (newLayoutMoreOut)
                            finalPoints.Add(prevPoly.GetPoint2dAt(0));

                        checkForDoubles(finalPoints);
                        Polyline[] polylines = null;
                        if (newLayoutMoreOut)
                            polylines = new Polyline[] { loopPl, prevPoly };

                        else
                            polylines = new Polyline[] { prevPoly, loopPl };

                        //Add points at segment intersections. 
                        //This splits segments based on intersections. 
                        //Each point must be from different segment since it connects two segments
                        for (int j = 0; j < interPt.Count; j++)
                        {
                            var inpt = interPt[j];
                            int polylineIndex = j % 2;
                            var polyline = polylines[polylineIndex];
                            // Crossing j cuts polyline j % 2: its vertices from just after the
                            // previous crossing's segment through the segment of this crossing are
                            // added, then the crossing point. For parameters 1.2 then 3.6 on the
                            // same polyline, vertices 2 and 3 are added. There is no wrap, since
                            // both polylines are open.
                            double parameter = polyline.GetParameterAtPoint(inpt);
                            int start = (int)parameter;

                            var firstVertex = 0;
                            if (j > 0)
                            {
                                Point3d beforePt = interPt[j - 1];
                                double previousParameter = polyline.GetParameterAtPoint(beforePt);
                                firstVertex = (int)previousParameter + 1;
                            }

                            int vertex = firstVertex;
                            while (vertex <= start)
                            {
                                finalPoints.Add(polylines[polylineIndex].GetPoint2dAt(vertex));
                                vertex++;
                            }

                            if (finalPoints.Last().GetVectorTo(inpt.To2d()).Length > 0.0001)
                                finalPoints.Add(inpt.To2d());

                            checkForDoubles(finalPoints);
                        }

                        //Add remaining points from the last polyline. 
                        //This is done to finalize the connection between segments
                        int k = interPt.Count % 2;
                        Point3d last1 = interPt[interPt.Count - 1];
                        double lastParameter = polylines[k].GetParameterAtPoint(last1);
                        int lastSegment = (int)lastParameter;
                        int firstRemaining = lastSegment + 1;
                        int remainingVertex = firstRemaining;
                        while (remainingVertex < polylines[k].NumberOfVertices)
                        {
                            finalPoints.Add(polylines[k].GetPoint2dAt(remainingVertex));
                            remainingVertex++;
                        }

                        //in last iteration in previous loop we had the same color as the second polyline. 
                        //To end the borders we add the last point to close the polyline
                        if (!parityMatches)
                            finalPoints.Add(loopPl.GetPoint2dAt(loopPl.NumberOfVertices - 1));

                        checkForDoubles(finalPoints);

                        // When the new layout is further out, the first point came from the
                        // previous test points and is final, so it moves to ProcessedPoints.
                        if (newLayoutMoreOut)
                        {
                            data.ProcessedPoints.Add(finalPoints[0]);
                            finalPoints.RemoveAt(0);
                        }

                        else
                        {
                            // Otherwise, leading points are first flushed while the next one is
                            // behind the vehicle.
                            postProcessPointsBehind(finalPoints, data, veh1Pt1);
                           
                            // Then comes a halving search: index is halved before each test while
                            // it is above 3, and at the first index whose point is behind the
                            // vehicle the flush runs again with at least index + 1 points forced
                            // out. For 41 points, index goes 40, 20, 10, 5, 2; if point 10 is
                            // behind, at least 11 points move, while two still stay.
                            int index = finalPoints.Count - 1;
                            bool point = false;
                            while (index > 3)
                            {
                                try
                                {
                                    index /= 2;
                                    point = data.IsPointBehindVehicle(veh1Pt1, finalPoints[index]);
                                    if (!point)
                                        continue;
                                    
                                    postProcessPointsBehind(finalPoints, data, veh1Pt1, index + 1);
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    // Any failure of the behind test ends the search and keeps the
                                    // points as they are.
                                    break;
                                }
                            }
                        }
                    }

                    // A single point cannot form a segment for the next merge's polyline.
                    if (finalPoints.Count == 1)
                    {
                        throw new OuterPathCalculationException("Next layout points count is 1. Must be 2 or more!");
                    }

                    // This list becomes the side's CurrentPoints and the previous layout for the
                    // next call.
                    data.LastTestPoints = finalPoints;
                }
            }
        }

        Point2d[] GetPositions(SingleVehicleData data, Vehicle v)
        {
            // One point per position source of the side data, in source order, computed for
            // vehicle v.
            return data.PositionSources.Select(y => y.GetPosition(v)).ToArray();
        }

        Point2d[] SortIntersectionPoints(Polyline pl, Point3dCollection points)
        {
            // Orders the intersection points by their parameter along pl, which follows the
            // direction of that polyline.
            var pts = points.Cast<Point3d>().ToList();
            List<Tuple<double, Point2d>> extracted = new List<Tuple<double, Point2d>>();
            foreach (var pt in pts)
                extracted.Add(new Tuple<double, Point2d>(pl.GetParameterAtPoint(pt), pt.To2d()));

            Point2d[] array = extracted.OrderBy(x => x.Item1).Select(x => x.Item2).ToArray();
            return array;
        }

        private void postProcessPointsBehind(List<Point2d> points, SingleSideData data, Point2d referentPoint, int minimumPoints = 0)
        {
            // Moves points[0] to ProcessedPoints while more than two points remain and either
            // fewer than minimumPoints points have moved or points[1] is behind referentPoint. It
            // stops at the first point that is not behind, or on NotSupportedException, so it
            // never drops the list below two points.
            int index = 0;
            while (points.Count > 2)
            {
                try
                {
                    var moveFront = index < minimumPoints ? true : data.IsPointBehindVehicle(referentPoint, points[1]);
                    if (moveFront)
                    {
                        data.ProcessedPoints.Add(points[0]);

                        points.RemoveAt(0);
                    }

                    else
                        return;
                }
                catch (NotSupportedException ex)
                {
                    return;
                }
                index++;
            }
        }

        Point2d[] removeExtraIntersectionPoints(Polyline currentPolyline, Point2d[] intersections)
        {
            // Exactly two crossings are returned as they are. Otherwise the first and the last are
            // dropped when they fall on a vertex of currentPolyline, that is, when their parameter
            // has a fractional part under 1e-6. For parameters 3.0, 4.5, 6.2 and 7.0, only 4.5 and
            // 6.2 remain.
            if (intersections.Length == 2) return intersections;
            double x = currentPolyline.GetParameterAtPoint(intersections[0].To3d());
            int start = 0, end = intersections.Length;

            if (Math.Abs(x - (int)x) < 1e-06) start++;

            x = currentPolyline.GetParameterAtPoint(intersections[intersections.Length - 1].To3d());
            if (Math.Abs(x - (int)x) < 1e-06) end--;

            Point2d[] newCollection = new Point2d[end - start];
            for (int i = start, j = 0; i < end; i++, j++)
            {
                newCollection[j] = intersections[i];
            }
            return newCollection;
        }
    }
}
