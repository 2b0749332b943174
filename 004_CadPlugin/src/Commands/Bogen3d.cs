/*
 * Builds a 3D polyline along a picked arc, or along one segment of a picked polyline, with points
 * spaced at an interval the user enters and heights rising linearly between two picked points or
 * blocks. The command prompts in order for the curve, a start object, an end object and the
 * interval. Each database read runs in its own short transaction, which reopens the object from
 * the first pick's ObjectId. Input problems go through ThrowException, and the exceptions it
 * raises end the command in the outer catch blocks.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Commands
{
    class Bogen3d
    {
        /// <summary>
        /// Runs the whole command for the given document and returns nothing; its only result is a
        /// new Polyline3d in model space.
        /// </summary>
        public static void ArcTo3dPolyline(Document document){
            var editor = document.Editor;
            var database = document.Database;
    
            try {
                //Select a Polyline or Arc
                var pEntOpts = new PromptEntityOptions("Wähle Anfangsbereich des Bogens");
                var result = editor.GetEntity(pEntOpts);
                bool isCanceled = result.Status == PromptStatus.Cancel;

                // Any status other than OK ends the command here, because ThrowException always
                // throws.
                if (result.Status != PromptStatus.OK)
                    ThrowException(result.Status, "");

                // PickedPoint is where the cursor was and need not lie on the curve, so it is
                // snapped onto the curve below.
                Point3d? startPosition = result.PickedPoint;
                Point3d? endPosition = null;
                Point3d? startPointPosition = null;

                // distanceStartToPL and distanceEndToPL are distances from the curve's start that
                // bound the part being sampled, and plLength is their difference; for an arc they
                // are 0 and the arc length.
                double distanceStartToPL = 0.0;
                double distanceEndToPL = 0.0;
                double plLength = 0.0;
                double changePerStep = 0.0;

                bool startPointIsEndPoint = false;
                Polyline polyline = null;
                Autodesk.AutoCAD.DatabaseServices.Arc arc = null;
                CircularArc3d plArc = null;

                My.ObjectType objectType = My.ObjectType.ARC;
                

                // Get the ObjectType
                using (var transactionTest =
                    database.TransactionManager.StartTransaction()){
                    // The entity is opened here only to test its type; later blocks reopen it
                    // under the concrete type.
                    var type = transactionTest.GetObject(result.ObjectId, OpenMode.ForRead);
                    if(type as Autodesk.AutoCAD.DatabaseServices.Arc != null)objectType = My.ObjectType.ARC;
                    else if(type as Polyline != null)  objectType = My.ObjectType.POLYLINE;
                    else ThrowException(PromptStatus.Error, "Bogen oder Polylinie auswählen");
                }


                if (objectType == My.ObjectType.POLYLINE)
                {
                    using (var transaction =
                    database.TransactionManager.StartTransaction()){
                        //Get the Polyline
                        var polylineT = transaction.GetObject(result.ObjectId, OpenMode.ForRead) as Polyline;
                        polyline = polylineT;

                        //Get the point on the Polyline, there we want to have the startpoint. Get the point on the polyline snaps wherever you are and select a point.
                        startPosition = polyline.GetClosestPointTo(startPosition.Value, false);

                        //Get the segment in the polyline and try to get back the arc.. Else throw exception
                        try {
                            // The truncated parameter is the index of the segment that holds the
                            // pick: a parameter of 2.4 selects segment 2, bounded by the distances
                            // at parameters 2 and 3.
                            double parameter = polyline.GetParameterAtPoint(polyline.GetClosestPointTo(result.PickedPoint, false));
                            plArc = polyline.GetArcSegmentAt((int)parameter);

                            distanceStartToPL = polyline.GetDistanceAtParameter((int)parameter);
                            distanceEndToPL = polyline.GetDistanceAtParameter((int)parameter+1);
                            plLength = distanceEndToPL - distanceStartToPL;
                        }
                        catch (Exception e) {
                            // Any failure while reading the segment, including in GetArcSegmentAt,
                            // is reported as a problem with the chosen polyline.
                            ThrowException(PromptStatus.Error, "Problem mit gewählter Polylinie");
                        }
                    }

                }
                //If we have an arc select the near endpoint
                else if(objectType == My.ObjectType.ARC)
                {
                    using (var transaction =
                    database.TransactionManager.StartTransaction()){
                        //Getting the arc
                        var arcT = transaction.GetObject(result.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Arc;
                        arc = arcT;
                        //Get the point at the arc, snaping wherever you select a point
                        startPosition = arc.GetClosestPointTo(startPosition.Value, false);
                        plLength = distanceEndToPL = arc.Length;
                    }

                    distanceStartToPL = 0.0;
                }
                else
                    ThrowException(PromptStatus.Error, "Objekt ist nicht unterstützt!");


                // Get the half lenght of the Arc
                if (objectType == My.ObjectType.ARC)
                {
                    using (var transaction =
                        database.TransactionManager.StartTransaction()){
                        arc = transaction.GetObject(result.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Arc;
                        double distanceStartPosToPL = arc.GetDistAtPoint(startPosition.Value);
                        // The pick decides the walking direction: for an arc of length 20 picked
                        // at distance 15, 20 / 2 - 15 = -5 is negative, so sampling starts at the
                        // arc's end and runs backwards.
                        double arcHalfLength = (plLength) / 2 - distanceStartPosToPL;

                        if (arcHalfLength < 0){
                            startPosition = arc.EndPoint;
                            startPointIsEndPoint = true;
                        }
                        else
                            startPosition = arc.StartPoint;
                    }
                }
                else if (objectType == My.ObjectType.POLYLINE)
                {
                    using (var transaction =
                    database.TransactionManager.StartTransaction()){

                        polyline = transaction.GetObject(result.ObjectId, OpenMode.ForRead) as Polyline;

                        // Subtracting the segment's start distance gives the pick's offset inside
                        // the segment, so the same half-length test as for an arc applies to that
                        // segment alone.
                        double distanceStartPosToPL = polyline.GetDistAtPoint(startPosition.Value) 
                            - distanceStartToPL;

                        double plHalfLength = (plLength) / 2 - distanceStartPosToPL;

                        if (plHalfLength < 0)
                        {
                            // These are the start and end points of the segment read earlier, not
                            // of the whole polyline.
                            startPosition = plArc.EndPoint;
                            startPointIsEndPoint = true;
                        }
                        else
                            startPosition = plArc.StartPoint;
                    }
                }
                else
                    ThrowException(PromptStatus.Error, "Objekt ist nicht unterstützt!");

                //Select the start point or Block
                var resultStartPoint = editor.GetEntity(new PromptEntityOptions("Wähle Anfangspunkt oder Block"));

                if (resultStartPoint.Status != PromptStatus.OK)
                    ThrowException(resultStartPoint.Status, "");

                using (var transaction =
                    database.TransactionManager.StartTransaction()){
                    // Only a DBPoint or a BlockReference is accepted; the Z of its position is the
                    // height of the first vertex.
                    var point = transaction.GetObject(resultStartPoint.ObjectId, OpenMode.ForRead) as DBPoint;
                    var block = transaction.GetObject(resultStartPoint.ObjectId, OpenMode.ForRead) as BlockReference;

                    if (point == null && block == null)
                        ThrowException(PromptStatus.Error, "Objekt ist nicht unterstützt!");

                    if (point != null)
                        startPointPosition = point.Position;
                    else
                        startPointPosition = block.Position;
                }

                //Select the end Point or Block
                var resultEndPoint = editor.GetEntity(new PromptEntityOptions("Wähle Endpunkt oder Block"));

                if (resultEndPoint.Status != PromptStatus.OK)
                    ThrowException(resultEndPoint.Status, "");

                using (var transaction =
                    database.TransactionManager.StartTransaction()){
                    // The end object is checked the same way, and its Z becomes the height of the
                    // last vertex.
                    var point = transaction.GetObject(resultEndPoint.ObjectId, OpenMode.ForRead) as DBPoint;
                    var block = transaction.GetObject(resultEndPoint.ObjectId, OpenMode.ForRead) as BlockReference;

                    if (point == null && block == null)
                        ThrowException(PromptStatus.Error, "Objekt ist nicht unterstützt!");

                    if (point != null)
                        endPosition = point.Position;
                    else
                        endPosition = block.Position;

                    point = transaction.GetObject(resultStartPoint.ObjectId, OpenMode.ForRead) as DBPoint;
                    block = transaction.GetObject(resultStartPoint.ObjectId, OpenMode.ForRead) as BlockReference;

                    if (point == null && block == null)
                        ThrowException(PromptStatus.Error, "Objekt ist nicht unterstützt!");

                    if (point != null)
                        startPointPosition = point.Position;
                    else
                        startPointPosition = block.Position;
                }

                //Select the Intervall
                var resultDouble = editor.GetDouble(new PromptDoubleOptions($" Intervall"));

                if (resultDouble.Status != PromptStatus.OK)
                    ThrowException(resultDouble.Status, "");


                var intervall = resultDouble.Value;

                // A negative or zero interval, or one longer than the curve, is rejected.
                if (intervall <= 0 || intervall > plLength)
                    throw new My.InvalidDataException();

                // The height difference is split evenly over the steps, so heights rise linearly
                // along the curve whatever the curve's own elevation.
                double heightgradient = endPosition.Value.Z - startPointPosition.Value.Z;
                double partInArcMightBe = plLength / intervall;
                double overpart = partInArcMightBe - (int)(partInArcMightBe);

                // A remainder below 0.0001 of an interval counts as none. Length 10 with interval
                // 3 gives 3.333, which makes 4 parts because the short leftover becomes an extra
                // step, while length 9 with interval 3 gives exactly 3 parts.
                int numOfParts = ((int)(overpart*10000) == 0) ? ((int)partInArcMightBe) : ((int)partInArcMightBe) + 1;
                changePerStep = heightgradient / numOfParts;

                double startHeight = startPointPosition.Value.Z;

                //Processing on
                double currentPosition = distanceStartToPL;
                // When walking backwards, the walk starts at the far end distance and each step
                // subtracts the interval.
                if (startPointIsEndPoint)
                    currentPosition = distanceEndToPL;

                using (var transaction =
                    database.TransactionManager.StartTransaction()){
                    var bt = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var btr = transaction.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    //Create a 3d Polyline
                    var p3d = new Polyline3d();
                    // The polyline is added to model space and to the transaction before any
                    // vertex is appended; each vertex is then registered with the transaction too.
                    btr.AppendEntity(p3d);
                    transaction.AddNewlyCreatedDBObject(p3d, true);

                    //Loop Init
                    arc = transaction.GetObject(result.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Arc;
                    polyline = transaction.GetObject(result.ObjectId, OpenMode.ForRead) as Polyline;
                    // The loop yields numOfParts + 1 vertices, the first at the start distance and
                    // the last at the far end.
                    for (int i = 0; i <= numOfParts; i++)
                    {
                        Point3d? point = null;

                        if (objectType == My.ObjectType.ARC)
                            point = arc.GetPointAtDist(currentPosition);
                        else if(objectType == My.ObjectType.POLYLINE)
                           point = polyline.GetPointAtDist(currentPosition);

                        // The interpolated height replaces the curve point's own Z (its elevation).
                        point = new Point3d(point.Value.X, point.Value.Y, startHeight);

                        var vertex = new PolylineVertex3d(point.Value);
                        p3d.AppendVertex(vertex);
                        transaction.AddNewlyCreatedDBObject(vertex, true);
                        currentPosition += ((startPointIsEndPoint)? -1 : 1)
                             * intervall;
                        startHeight += changePerStep;

                        // After the second-to-last vertex, position and height jump to the exact
                        // far end and end Z, so the last vertex lands on the curve's end even when
                        // the final step is shorter: length 10 with interval 3 gives vertices at
                        // 0, 3, 6, 9 and 10.
                        if(i + 1 == numOfParts){
                            currentPosition = distanceEndToPL;
                            if (startPointIsEndPoint)
                                currentPosition = distanceStartToPL;
                            startHeight = endPosition.Value.Z;

                        }
                    }

                    // Committing keeps the polyline; if an exception escapes before this, the
                    // transaction is disposed without commit and nothing is added.
                    transaction.Commit();
                }

            }
            catch (My.UnsuportedOperationException e)
            {
                // The text given to ThrowException is printed here; for a non-OK prompt status it
                // is empty.
                editor.WriteMessage(e.message + "\n");
            }

            catch (Exception e)
            {
     
            }
        }

    //Exception Handling
    private static void ThrowException(PromptStatus status, string message)
        {
            // A cancelled prompt raises CanceledOperationException; every other status, Error
            // included, raises UnsuportedOperationException with the given text.
            switch (status)
            {
                case PromptStatus.Cancel:
                    throw new My.CanceledOperationException();
            }

            throw new My.UnsuportedOperationException(message);
        }
    }
}
