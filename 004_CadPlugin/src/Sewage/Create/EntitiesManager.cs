/*
 * Manages the temporary AutoCAD entities shown while placing a pipe between shafts, and draws the
 * final pipe and shaft geometry. An instance holds the pipe-shaft data, transaction and database.
 * InitializeJig adds a zero-length line and circles for the shafts present, Update passes newly
 * calculated data to each registered callback, and Finish erases the temporary entities and drops
 * the callbacks. Finish erases Line without a null check, so InitializeJig must run first. The
 * static DrawEntities uses no instance state: it ensures its layers exist, adds shaft markers and
 * a two-line pipe outline to model space in the given transaction, and returns them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.PipeEntitiesJigs;
using CadPlugin.Common;
using g = MyUtilities.Geometry;
using CadPlugin.Sewage.Create.Settings;

namespace CadPlugin.Sewage.Create
{
    class EntitiesManager
    {
        /// <summary>
        /// Read for the shaft radii in InitializeJig; the parameter of Update hides this field.
        /// </summary>
        private IPipeShaftData data;

        public Transaction Transaction { get; private set; }
        public Database Db { get; private set; }

        public Line Line;

        /// <summary>
        /// Left null when the data has no shaft at that end, which is why Finish checks them.
        /// </summary>
        public Circle StartShaft;
        public Circle EndShaft;

        /// <summary>
        /// Extra temporary entities that Finish erases; InitializeJig only clears the list, so
        /// entities still held at that point are dropped without being erased.
        /// </summary>
        public IList<Entity> jiggingEntities = new List<Entity>();
        /// <summary>
        /// Callbacks run in list order by Update.
        /// </summary>
        private List<Action<CalculatedData>> updateActions = new List<Action<CalculatedData>>();
        

        internal EntitiesManager(IPipeShaftData data, Transaction tr, Database db)
        {
            this.data = data;
            Transaction = tr;
            Db = db;
        }
        /// <summary>
        /// The line and both circles start at the given point and are created inside the manager's
        /// transaction. The start circle comes from the database overload and is reopened for write
        /// by its id, while the end circle comes from the overload that returns the Circle
        /// directly.
        /// </summary>
        internal void InitializeJig(BlockTableRecord modelSpace, Point3d start)
        {
            Line line = new Line(start, start);
            modelSpace.AppendEntityCurrentLayer(line);
            Transaction.AddNewlyCreatedDBObject(line, true);
            this.Line = line;

            if (data.StartShaft != null)
            {
                var circle1Id = CADCircleHelper.CreateCircle(Db, start, data.StartShaft.Radius);
                StartShaft = Transaction.GetObject(circle1Id, OpenMode.ForWrite) as Circle;
            }
            if (data.EndShaft != null)
                EndShaft = CADCircleHelper.CreateCircle(Transaction, modelSpace, start, data.EndShaft.Radius);

            jiggingEntities.Clear();
        }
        internal void Update(CalculatedData data)
        {
            foreach (var act in updateActions)
                act(data);
        }
        internal void Finish()
        {
            Line.Erase();
            if (StartShaft != null)
                StartShaft.Erase();
            if (EndShaft != null)
                EndShaft.Erase();
            foreach (var entity in jiggingEntities)
                entity.Erase();

            updateActions.Clear();
        }
        /// <summary>
        /// Layers are created before any entity so that the Layer assignments below name existing
        /// layers.
        /// </summary>
        internal static List<Entity> DrawEntities(Database db, Transaction tr, BlockTableRecord modelSpace, IPipeShaftData data)
        {
            db.AddLayerIfDoesntExist(CreatePipe.ShaftCoverLayer);
            db.AddLayerIfDoesntExist(CreatePipe.ShaftTerrainLayer);
            db.AddLayerIfDoesntExist(CreatePipe.ShaftPipeInLayer);
            db.AddLayerIfDoesntExist(CreatePipe.ShaftPipeOutLayer);
            db.AddLayerIfDoesntExist(CreatePipe.ShaftBottomLayer);
            db.AddLayerIfDoesntExist(CreatePipe.ShaftLabelLayer);
            db.AddLayerIfDoesntExist(CreatePipe.Pipe3dPolyLayer);
            db.AddLayerIfDoesntExist(CreatePipe.Pipe3dDoubleLineLayer);

            var entities = new List<Entity>();

            // Draw shafts center point and cover
            var startPoint = data.StartPoint.ToCADPoint();
            // Defaults to the raw start and end points; when a shaft exists, the pipe's own end
            // point replaces it so the outline meets that shaft.
            var endPoint = data.EndPoint.ToCADPoint();
            if (data.StartShaft != null)
            {
                startPoint = data.Pipe.StartPoint.ToCADPoint();

                // Start shaft markers: a circle at the pipe-out centre, a point at terrain height
                // over the centre, a circle at bottom height and a small circle of radius 0.1 at
                // the pipe start.
                var c1 = CADCircleHelper.CreateCircle(tr, modelSpace, data.StartShaft.CenterPipeOutPoint.ToCADPoint(), data.StartShaft.Radius);
                c1.Layer = CreatePipe.ShaftPipeOutLayer;
                entities.Add(c1);

                var topPoint = new Point3d(data.StartShaft.Center.X, data.StartShaft.Center.Y, data.StartShaft.TerrainHeight);
                var centerPointDbPoint = new DBPoint(topPoint);
                modelSpace.AppendEntityCurrentLayer(centerPointDbPoint);
                tr.AddNewlyCreatedDBObject(centerPointDbPoint, true);
                centerPointDbPoint.Layer = CreatePipe.ShaftTerrainLayer;
                entities.Add(centerPointDbPoint);

                var bottomPoint = new Point3d(data.StartShaft.Center.X, data.StartShaft.Center.Y, data.StartShaft.BottomHeight);
                var c2 = CADCircleHelper.CreateCircle(tr, modelSpace, bottomPoint, data.StartShaft.Radius);
                c2.Layer = CreatePipe.ShaftBottomLayer;
                entities.Add(c2);

                var poutPoint = startPoint;
                var c3 = CADCircleHelper.CreateCircle(tr, modelSpace, poutPoint, 0.1);
                c3.Layer = CreatePipe.ShaftPipeOutLayer;
                entities.Add(c3);
            }
            if (data.EndShaft != null)
            {
                endPoint = data.Pipe.EndPoint.ToCADPoint();

                // End shaft markers mirror the start shaft but use the pipe-in centre and pipe-in
                // layer.
                var c1 = CADCircleHelper.CreateCircle(tr, modelSpace, data.EndShaft.CenterPipeInPoint.ToCADPoint(), data.EndShaft.Radius);
                c1.Layer = CreatePipe.ShaftPipeInLayer;
                entities.Add(c1);

                var topPoint = new Point3d(data.EndShaft.Center.X, data.EndShaft.Center.Y, data.EndShaft.TerrainHeight);
                var centerPointDbPoint = new DBPoint(topPoint);
                modelSpace.AppendEntityCurrentLayer(centerPointDbPoint);
                tr.AddNewlyCreatedDBObject(centerPointDbPoint, true);
                centerPointDbPoint.Layer = CreatePipe.ShaftTerrainLayer;
                entities.Add(centerPointDbPoint);

                var bottomPoint = new Point3d(data.EndShaft.Center.X, data.EndShaft.Center.Y, data.EndShaft.BottomHeight);
                var c2 = CADCircleHelper.CreateCircle(tr, modelSpace, bottomPoint, data.EndShaft.Radius);
                c2.Layer = CreatePipe.ShaftBottomLayer;
                entities.Add(c2);

                var poutPoint = endPoint;
                var c3 = CADCircleHelper.CreateCircle(tr, modelSpace, poutPoint, 0.1);
                c3.Layer = CreatePipe.ShaftPipeInLayer;
                entities.Add(c3);

                // The cover marker sits halfway, in plan, from the shaft centre to the pipe end,
                // at cover height. For example, centre (0,0) and pipe end (2,0) give the vector
                // (2,0), halved to (1,0), so a circle of radius 0.15625 is drawn at
                // (1,0,CoverHeight).
                var topPoint2d = data.EndShaft.Center.ToCADPoint();
                var poutPoint2d = new Point2d(poutPoint.X, poutPoint.Y);
                var vector = topPoint2d.GetVectorTo(poutPoint2d);
                vector = vector.MultiplyBy(0.5);

                var centerPoint = new Point3d(topPoint2d.X, topPoint2d.Y, data.EndShaft.CoverHeight)
                    .Add(new Vector3d(vector.X, vector.Y, 0));

                var centerPointCircle = CADCircleHelper.CreateCircle(tr, modelSpace, centerPoint, 0.15625);
                centerPointCircle.Layer = CreatePipe.ShaftCoverLayer;
                entities.Add(centerPointCircle);
            }

            // Pipe 3D double line
            var pipeStartPoint = startPoint.FromCADPoint();
            var pipeEndPoint = endPoint.FromCADPoint();
            // The cross product with the Z axis gives a horizontal vector perpendicular to the
            // pipe, which is scaled to half the diameter to offset both outline lines. For
            // example, start (0,0,0), end (10,0,-1) and diameter 0.3 give a cross product of
            // (0,-10,0) and an offset of (0,-0.15,0). The two lines then run from (0,±0.15,0) to
            // (10,±0.15,-1).
            var pipeDirection = pipeStartPoint.GetVectorTo(pipeEndPoint);
            var pipeAdditionVector = pipeDirection.CrossProduct(Vector3d.ZAxis.FromCADVector());
            pipeAdditionVector = pipeAdditionVector.GetUnitVector();
            pipeAdditionVector = pipeAdditionVector.Multiply(data.Pipe.Diameter / 2);
            var pipeEndPoint1 = pipeStartPoint.Add(pipeAdditionVector);
            var pipeEndPoint2 = pipeStartPoint.Add(pipeAdditionVector.Negate());

            // Each line starts at an offset start point and adds the full pipe direction, so both
            // are parallel to the pipe and as long as it.
            var p1 = new Line(pipeEndPoint2.ToCADPoint(), pipeEndPoint2.Add(pipeDirection).ToCADPoint());
            modelSpace.AppendEntityCurrentLayer(p1);
            tr.AddNewlyCreatedDBObject(p1, true);
            var p2 = new Line(pipeEndPoint1.ToCADPoint(), pipeEndPoint1.Add(pipeDirection).ToCADPoint());
            
            modelSpace.AppendEntityCurrentLayer(p2);
            tr.AddNewlyCreatedDBObject(p2, true);
            p1.Layer = CreatePipe.Pipe3dDoubleLineLayer;
            p2.Layer = CreatePipe.Pipe3dDoubleLineLayer;
            entities.Add(p1);
            entities.Add(p2);

            // Returns every entity drawn here; all are already in model space and registered with
            // the caller's transaction.
            return entities;
        }
    }
}
