/*
 * Walks a network's main path, stored as alternating shaft, pipe, shaft, and refits pipe geometry
 * to the shafts. For each shaft it moves the end points of pipes entering it onto the shaft wall.
 * For each pipe it refits the start and end to the shafts on either side and stores the end height
 * on the next shaft. It then moves the end points of branch pipes onto the pipe's outline. Cast
 * and index errors are logged and rethrown as GeneralException; other exceptions pass through
 * unchanged.
 */
using System;
using System.Linq;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.SewageHelpers;
using KSopt.Exceptions;
using MyExceptions;
using MyLog;
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Calculations
{
    /// <summary>
    /// Handles Path recalculation 
    /// </summary>
    public class PathCalculation
    {

        /// <summary>
        /// Returns a new report. If startElement is given, groups are skipped until one whose
        /// shaft, pipe or next shaft has its Id, and recalculation runs from there to the end.
        /// </summary>
        public virtual CalculationReport Recalculation(SewageNetwork network, SewageElement startElement = null)
        {
            CalculationReport report = new CalculationReport();
            var pathElements = network.GetMainPathElements().ToList();
            bool isStartFound = startElement == null;
            // A step of 2 keeps i on shafts: i is a shaft, i + 1 the pipe leaving it, i + 2 the
            // next shaft. With 5 elements, i takes 0, 2 and 4.
            for(int i = 0; i < pathElements.Count; i += 2)
            {
                try
                {
                    // Once a match is found, isStartFound stays true, so every later group is
                    // recalculated without further checks.
                    if(!isStartFound)
                    {
                        if(startElement.Id == pathElements[i].Id || 
                            startElement.Id == pathElements[i + 1].Id || 
                            startElement.Id == pathElements[i + 2].Id)
                            isStartFound = true;
                        else
                            continue;
                    }


                    // Handle recalculation of shafts with connected inputs
                    Shaft topShaft = (Shaft)pathElements[i];
                    // An element not placed where the alternation expects throws
                    // InvalidCastException in the cast above. Each pipe entering this shaft has
                    // its end point moved onto the shaft wall at its stored angle and height.
                    var inputPipes = network.GetInputPipes(topShaft);
                    foreach(var pipe in inputPipes)
                    {
                        var connectionPosition = network.GetConnectionPosition(pipe.Id);
                        var inputShaftPoint = Connections.PipeConnectionCalculation.CalculateInputPoint(connectionPosition, topShaft);
                        pipe.ChangeEndPoint(inputShaftPoint);
                    }




                    // Check collection borders
                    if (i + 1 >= pathElements.Count)
                        break;
                    // The check above stops only after the final shaft's input pipes are updated,
                    // so the last shaft is handled too.
                    var pipeElement = ((Pipe)pathElements[i + 1]);
                    var bottomShaft = ((Shaft)pathElements[i + 2]);

                    // Both points start at the origin and are filled by AdjustPipePointsToShafts
                    // through ref.
                    Point3d pipeStartPoint = new Point3d();
                    Point3d pipeEndPoint = new Point3d();

                    // A one-segment pipe is fitted straight between the two shaft centres.
                    if (pipeElement.Segments.Count() == 1)
                    {
                        PipeHelper.AdjustPipePointsToShafts(
                            topShaft.CenterSMP.GetAs2d(), topShaft.Diameter, topShaft.PipeOutHeight, bottomShaft.PipeInHeight,
                            ref pipeStartPoint, ref pipeEndPoint, bottomShaft.CenterSMP.GetAs2d(), bottomShaft.Diameter);
                    }
                    else
                    {
                        // For a multi-segment pipe only the outer ends move. The start is fitted
                        // between the top shaft and the end of the first segment, and the end
                        // between the start of the last segment and the bottom shaft. The inner
                        // segment points are passed in place of a shaft centre.
                        var firstSegmentEnd = pipeElement.Segments.First().End;
                        var secondSegmentStart = pipeElement.Segments.Last().Start;
                        Point3d tempPipeStartPoint = new Point3d();
                        Point3d tempPipeEndPoint = new Point3d();
                        PipeHelper.AdjustPipePointsToShafts(
                            topShaft.CenterSMP.GetAs2d(), topShaft.Diameter, topShaft.PipeOutHeight, bottomShaft.PipeInHeight,
                            ref tempPipeStartPoint, ref tempPipeEndPoint, firstSegmentEnd.GetAs2d(), bottomShaft.Diameter);
                        // Only the start from the first fit and the end from the second are kept;
                        // the other point of each call is discarded.
                        pipeStartPoint = tempPipeStartPoint;
                        PipeHelper.AdjustPipePointsToShafts(
                            secondSegmentStart.GetAs2d(), topShaft.Diameter, topShaft.PipeOutHeight, bottomShaft.PipeInHeight,
                            ref tempPipeStartPoint, ref tempPipeEndPoint, bottomShaft.CenterSMP.GetAs2d(), bottomShaft.Diameter);
                        pipeEndPoint = tempPipeEndPoint;

                    }
                    pipeElement.ChangeStartPoint(pipeStartPoint);
                    pipeElement.ChangeEndPoint(pipeEndPoint);
                    // The fitted end height overwrites the bottom shaft's PipeInHeight, so that
                    // shaft records where the pipe now arrives.
                    bottomShaft.PipeInHeight = pipeElement.End.Z;

                    // Handle recalculation of connected pipes
                    var connectionPipes = network.GetConnectionPipes(pipeElement);
                    // Branch pipes follow the main pipe: each end point moves to the main pipe's
                    // outline at its stored distance and angle. A PathException from
                    // CalculateConnectionPoint is not caught here.
                    foreach (var pipe in connectionPipes)
                    {
                        var connectionPosition = network.GetConnectionPosition(pipe.Id);
                        var mainPipePoint = pipeElement.GetPointAtDistance2d(connectionPosition.Distance2d);
                        var deltaZMainPipeCenter = mainPipePoint.Z + pipeElement.Radius;
                        var deltaZConnectionPipe = (-pipe.Segments.Last().Start.Z) + deltaZMainPipeCenter;
                        var connectionPipeOffset = new Vector3d(0, 0, deltaZConnectionPipe);
                        var connectionPipeCenterPoint = CadPlugin.RenlaTro.Calculations.Connections.PipeConnectionCalculation
                            .CalculateConnectionPoint(connectionPosition, pipeElement);
                        var deltaMainPipeAndConnectionPipe = connectionPipeCenterPoint.Z - pipe.End.Z;
                        var connectionPipeMainOffset = new Vector3d(0, 0, deltaMainPipeAndConnectionPipe - pipeElement.Radius);
                        pipe.ChangeEndPoint(connectionPipeCenterPoint);
                    }

                }
                catch (InvalidCastException castEx)
                {
                    // A cast failure means the path does not alternate shaft, pipe, shaft. The
                    // exception text is appended to the log message and kept as the inner
                    // exception.
                    string logMessage = "Order of sewage elements is invalid.";
                    logMessage += castEx;
                    MyTraceSource.Error(logMessage);
                    throw new GeneralException("", castEx);
                }
                catch (ArgumentOutOfRangeException outRangeEx)
                {
                    // Index errors raised inside a group are logged and rethrown the same way.
                    string logMessage = "Some problem with recalculation collection of elements";
                    logMessage += outRangeEx;
                    MyTraceSource.Error(logMessage);
                    throw new GeneralException("", outRangeEx);
                }
                
            }
            return report;
        }
    }
}
