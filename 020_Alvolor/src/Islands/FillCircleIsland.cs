/*
 * Fills a node-like region of the drawing with three solid hatches. A caller assigns the public
 * boundary ids and the outer angles, then calls AddMidLines. AddMidLines clips the top middle line
 * against two circles, draws two temporary red lines and four temporary red arcs, and keeps their
 * ids in the private fields. Fill then hatches the top, middle and bottom regions, each in its own
 * transaction, and erases those temporary curves, so AddMidLines must run first.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace Alvolor.Islands
{
    public class FillCircleIsland
    {
        // ObjectIds der Begrenzungsobjekte für die Farbfüllung
        public ObjectId topLeftArc;
        public ObjectId topRightArc;
        public ObjectId topLine;
        /// <summary>
        /// These four arc ids and the two mid line ids are only set by AddMidLines and are erased
        /// again at the end of Fill.
        /// </summary>
        private ObjectId leftArcUp;
        private ObjectId rightArcUp;
        private ObjectId leftArcDown;
        private ObjectId rightArcDown;
        public ObjectId leftLine;
        public ObjectId rightLine;
        public ObjectId botArc;
        private ObjectId midTopLine;
        private ObjectId midBotLine;

        // Winkel
        public double leftAngle1;
        /// <summary>
        /// All angles are in radians. The first and third angle on each side are not assigned in
        /// this class and must be set before AddMidLines; the second is computed there.
        /// </summary>
        public double leftAngle2;
        public double leftAngle3;
        public double rightAngle1;
        public double rightAngle2;
        public double rightAngle3;

        private Database database;

        /// <summary>
        /// The layer names created here must match the strings the Fill methods assign to their
        /// hatches exactly.
        /// </summary>
        public FillCircleIsland(Database db)
        {
            database = db;

            // Layer für Füllung erstellen und zuweisen
            Helper.CreateAndAssignALayer("123_Knoten_Farbfüllung", Color.FromRgb(0, 153, 114));
            Helper.CreateAndAssignALayer("123_Knoten_Farbfüllung_2", Color.FromRgb(214, 214, 214));
        }

        public void AddMidLines(LineInfo midTop, LineInfo midBot, CircleInfo leftCircle, CircleInfo rightCircle)
        {
            // Line2d is an unbounded line and CircularArc2d with only center and radius is a full
            // circle, so intersections are found even outside the segment's own end points.
            var midTopLineArr = new Line2d(midTop.StartPoint2D, midTop.EndPoint2D);
            var leftCircleArc = new CircularArc2d(leftCircle.CenterPoint2D, leftCircle.Radius);
            var rightCircleArc = new CircularArc2d(rightCircle.CenterPoint2D, rightCircle.Radius);
            var points = leftCircleArc.IntersectWith(midTopLineArr);
            // From the left circle's hits, the point nearest the line's end point is taken. The
            // right side mirrors this with the start point, so the new line spans only the gap
            // between the two circles.
            Point2d startPoint = Helper.GetCloserPoint(points, midTop.EndPoint2D);
            points = rightCircleArc.IntersectWith(midTopLineArr);
            Point2d endPoint = Helper.GetCloserPoint(points, midTop.StartPoint2D);
            midTopLine = DrawLine(startPoint.ToPoint3d_Em(), endPoint.ToPoint3d_Em());
            // The bottom middle line is drawn as given, without clipping.
            midBotLine = DrawLine(midBot.StartPoint, midBot.EndPoint);

            // The split angle on each circle comes from the clipped end point and that circle's
            // center. Each circle's up and down arcs share this angle, so they meet at the point
            // where the clipped middle line touches the circle.
            leftAngle2 = new LineInfo(startPoint.ToPoint3d_Em(), leftCircle.CenterPoint).GetVector2d().Angle;
            rightAngle2 = new LineInfo(endPoint.ToPoint3d_Em(), rightCircle.CenterPoint).GetVector2d().Angle;
            // An Arc runs counterclockwise from start to end angle, which is why the left side
            // passes (angle2, angle1) and the right side (angle1, angle2) to get the upper parts.
            leftArcUp = DrawArc(leftAngle2, leftAngle1, leftCircle.CenterPoint, leftCircle.Radius);
            leftArcDown = DrawArc(leftAngle3, leftAngle2, leftCircle.CenterPoint, leftCircle.Radius);
            rightArcUp = DrawArc(rightAngle1, rightAngle2, rightCircle.CenterPoint, rightCircle.Radius);
            rightArcDown = DrawArc(rightAngle2, rightAngle3, rightCircle.CenterPoint, rightCircle.Radius);
        }

        public void Fill()
        {
            // Hatches are built before erasing, because their boundaries are read from the curves.
            // They are non-associative, so they stay when the curves are removed.
            FillTop();
            FillMid();
            FillBot();
            EraseEntities();
        }
        private void EraseEntities()
        {
            EraseObject(leftArcUp);
            EraseObject(leftArcDown);
            EraseObject(rightArcUp);
            EraseObject(rightArcDown);
            EraseObject(midTopLine);
            EraseObject(midBotLine);
        }
        /// <summary>
        /// Creates a red line in model space and commits it at once, so its id can serve later as a
        /// hatch boundary.
        /// </summary>
        private ObjectId DrawLine(Point3d startPoint, Point3d endPoint)
        {
            ObjectId lineID;
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable table = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord record = tr.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Line lineToDraw = new Line(startPoint, endPoint);
                lineToDraw.Color = Color.FromRgb(255, 0, 0);
                record.AppendEntity(lineToDraw);
                tr.AddNewlyCreatedDBObject(lineToDraw, true);
                lineID = lineToDraw.ObjectId;
                tr.Commit();
            }
            return lineID;
        }
        /// <summary>
        /// Same as DrawLine, but for an arc. Angles are in radians and the arc runs
        /// counterclockwise.
        /// </summary>
        private ObjectId DrawArc(double startAngle, double endAngle, Point3d centerPoint, double radius)
        {
            ObjectId arcID;
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable table = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord record = tr.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Arc arcToDraw = new Arc(centerPoint, radius, startAngle, endAngle);
                arcToDraw.Color = Color.FromRgb(255, 0, 0);
                record.AppendEntity(arcToDraw);
                tr.AddNewlyCreatedDBObject(arcToDraw, true);
                arcID = arcToDraw.ObjectId;
                tr.Commit();
            }
            return arcID;
        }
        private void FillTop()
        {
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable table = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord record = tr.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Schraffurbegrenzungsobjekte sammeln
                ObjectIdCollection ids = new ObjectIdCollection();
                // These six curves must join end to end into one closed loop, or the hatch cannot
                // be evaluated.
                ids.Add(topLine);
                ids.Add(topLeftArc);
                ids.Add(topRightArc);
                ids.Add(leftArcUp);
                ids.Add(rightArcUp);
                ids.Add(midTopLine);

                Hatch newHatch = new Hatch();
                // The hatch is added to model space and the transaction before its pattern and
                // loop are set.
                record.AppendEntity(newHatch);
                tr.AddNewlyCreatedDBObject(newHatch, true);
                newHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                newHatch.Associative = false;
                newHatch.AppendLoop(HatchLoopTypes.External, ids);
                newHatch.EvaluateHatch(true);
                newHatch.Layer = "123_Knoten_Farbfüllung";

                tr.Commit();
            }
        }
        private void FillMid()
        {
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable table = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord record = tr.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Schraffurbegrenzungsobjekte sammeln
                ObjectIdCollection ids = new ObjectIdCollection();
                // The middle band lies between the two mid lines and the lower arcs, and is the
                // only one on the grey second layer.
                ids.Add(midTopLine);
                ids.Add(leftArcDown);
                ids.Add(rightArcDown);
                ids.Add(midBotLine);

                Hatch newHatch = new Hatch();
                record.AppendEntity(newHatch);
                tr.AddNewlyCreatedDBObject(newHatch, true);
                newHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                newHatch.Associative = false;
                newHatch.AppendLoop(HatchLoopTypes.External, ids);
                newHatch.EvaluateHatch(true);
                newHatch.Layer = "123_Knoten_Farbfüllung_2";

                tr.Commit();
            }
        }
        private void FillBot()
        {
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable table = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord record = tr.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Schraffurbegrenzungsobjekte sammeln
                ObjectIdCollection ids = new ObjectIdCollection();
                // The bottom loop reuses the bottom middle line, which is shared with the middle
                // band.
                ids.Add(midBotLine);
                ids.Add(leftLine);
                ids.Add(rightLine);
                ids.Add(botArc);

                Hatch newHatch = new Hatch();
                record.AppendEntity(newHatch);
                tr.AddNewlyCreatedDBObject(newHatch, true);
                newHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                newHatch.Associative = false;
                newHatch.AppendLoop(HatchLoopTypes.External, ids);
                newHatch.EvaluateHatch(true);
                newHatch.Layer = "123_Knoten_Farbfüllung";

                tr.Commit();
            }
        }
        public void EraseObject(ObjectId objectId)
        {
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                // Expects the id of a Curve. All ids passed from this class are lines or arcs.
                Curve curve = tr.GetObject(objectId, OpenMode.ForWrite) as Curve;
                curve.Erase(true);
                tr.Commit();
            }
        }
    }
}
