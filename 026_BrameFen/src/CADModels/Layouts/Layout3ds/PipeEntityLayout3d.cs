/*
 * Draws a sewer pipe in a 3D layout as AutoCAD 3D polylines. DoublePipe3d keeps three polyline ids
 * (left edge, centreline, right edge). It creates them on its first Update, tags them with network
 * XData, and afterwards rewrites them in place inside one transaction per call. Its DrawMode
 * decides whether anything is drawn at all and which line weight and widths apply.
 * PipeEntityLayout3d owns one SinglePipe3d and one DoublePipe3d for the same pipe id, forwards
 * refresh, recolour and delete calls to both, and gathers their ids for GetEntities.
 */
namespace BrameFen.CADModels.Layouts.Layout3ds
{
    using System;
    using CadPlugin.Common;
    using CadPlugin.RenlaTro.SewageElements;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using BrameFen.CADModels.Layouts.Entities;
    using Point2d = Autodesk.AutoCAD.Geometry.Point2d;

    /// <summary>
    /// Holds the ids of the three polylines, which are set together and cleared to ObjectId.Null
    /// together, so IsDrawn checks only the centreline id.
    /// </summary>
    internal class DoublePipe3d
    {
        public ObjectId Polyline3dLeft { get; private set; }
        public ObjectId Polyline3dRight { get; private set; }
        public ObjectId Polyline3dMiddle { get; private set; }
        public bool IsDrawn => Polyline3dMiddle != ObjectId.Null;
        LayoutHelper helper { get; }
        int PipeId { get; }
        public PipeDrawMode DrawMode { get; private set; }

        public DoublePipe3d(int pipeId, LayoutHelper helper)
        {
            PipeId = pipeId;
            this.helper = helper;
        }
        public void SetExistingEntities(ObjectId polyline3dLeft,
            ObjectId polyline3dRight, ObjectId polyline3dMiddle)
        {
            // Any geometry this instance drew itself is erased first, so adopting existing
            // entities does not leave its old three polylines behind in the drawing.
            DeleteFromDrawing();
            Polyline3dLeft = polyline3dLeft;
            Polyline3dRight = polyline3dRight;
            Polyline3dMiddle = polyline3dMiddle;
        }
        public void DeleteFromDrawing()
        {
            if (!IsDrawn) return;
            // Erases all three in one call and then clears the ids, which makes IsDrawn false and
            // lets the next Update create fresh polylines.
            helper.Doc.Erase(Polyline3dLeft, Polyline3dMiddle, Polyline3dRight);
            Polyline3dLeft = ObjectId.Null;
            Polyline3dRight = ObjectId.Null;
            Polyline3dMiddle = ObjectId.Null;
        }

        /// <summary>
        /// Rebuilds all three polylines from the pipe's segments. Vertices come from each segment
        /// start plus the last segment end, and the centreline is tessellated where segments are
        /// arcs. The edges are offsets of that centreline by the pipe radius. Needs at least one
        /// segment, because the final vertex is read from the last one.
        /// </summary>
        private void refresh(Polyline3d plLeft, Polyline3d plRight,
            Polyline3d plMiddle, Pipe p, Transaction tr)
        {
            var points = new List<PolylineVertex<Point3d>>();
            PipeSegment last = null;
            foreach (var s in p.Segments)
            {
                points.Add(new PolylineVertex<Point3d>(CADGraphicsConverter.ToCADPoint(s.Start), s.Bulge));
                last = s;
            }
            // The closing vertex gets bulge 0 since no segment follows it; N segments give N+1
            // vertices.
            points.Add(new PolylineVertex<Point3d>(CADGraphicsConverter.ToCADPoint(last.End), 0));
            plLeft.Color = helper.GetColor(p);
            plRight.Color = helper.GetColor(p);
            // Only the two width-based modes put the 0.50 line weight on the edge lines;
            // DoubleLineBorders uses the default weight.
            if (DrawMode == PipeDrawMode.DoubleLineAllWidth || DrawMode == PipeDrawMode.DoubleLineOuterWidth)
            {
                plLeft.LineWeight = LineWeight.LineWeight050;
                plRight.LineWeight = LineWeight.LineWeight050;
            }
            else
            {
                plLeft.LineWeight = LineWeight.ByLineWeightDefault;
                plRight.LineWeight = LineWeight.ByLineWeightDefault;
            }
            foreach (var point in points)
                point.StartWidth = point.EndWidth = DrawMode == PipeDrawMode.DoubleLineAllWidth ? p.Diameter : 0;
            var middlePline = new List<Point3d>();
            for (int i = 0; i < points.Count - 1; i++)
            {
                var first = points[i];
                var second = points[i + 1];
                // A bulge within 0.0001 of zero counts as straight; otherwise Interpolate turns
                // the arc between the two vertices into points, given both vertex elevations.
                if (!DoubleHelper.AreEqual(0, first.Bulge, 0.0001))
                {
                    var po = CADPolylineHelper.Interpolate(first.Point.GetAs2d(),
                        second.Point.GetAs2d(), first.Bulge,
                        first.Point.Z, second.Point.Z, 0.1);
                    middlePline.AddRange(po);
                }
                else
                {
                    middlePline.Add(first.Point);
                    middlePline.Add(second.Point);
                }
                // Drops the point just added for every segment except the last, because the next
                // segment starts at that same vertex. For vertices A, B, C: step 0 adds A, B and
                // removes B; step 1 adds B, C; the result is A, B, C with no duplicate.
                if(i < points.Count - 2) middlePline.RemoveAt(middlePline.Count - 1);
            }
            CADPolylineHelper.ReplacePoints(plMiddle, tr, middlePline.ToArray());
            IList<Point3d> leftOffsetPoints = new List<Point3d>();
            IList<Point3d> rightOffsetPoints = new List<Point3d>();
            var middlePlineOrif = middlePline.ToList();
            // For a vertical pipe, both edges start from the first centreline point moved by a
            // bearing vector of length Radius (left) or its negation (right), instead of
            // offsetting the polyline.
            if (p.IsVertical())
            {
                var dir = MyUtilities.Geometry.Vector3d.ZAxis.GetWithZ(0).GetUnitVector();
                var bearingVector = dir.Rotate(MyUtilities.Geometry.Vector3d.ZAxis, 90) * p.Radius;
                leftOffsetPoints = new List<Point3d> { middlePlineOrif[0].Add(CADGraphicsConverter.ToCADVector(bearingVector)), 
                    middlePlineOrif[0].Add(CADGraphicsConverter.ToCADVector(bearingVector))};
                bearingVector = bearingVector.Negate();
                rightOffsetPoints = new List<Point3d>() { middlePlineOrif[0].Add(CADGraphicsConverter.ToCADVector(bearingVector)),
                    middlePlineOrif[0].Add(CADGraphicsConverter.ToCADVector(bearingVector)) };
            }
            else
            {
                // A negative radius offsets to the left and a positive one to the right, so the
                // two edges sit one pipe diameter apart.
                leftOffsetPoints = CADCommonHelper.CreateOffsetPoints(middlePlineOrif, -p.Radius);
                rightOffsetPoints = CADCommonHelper.CreateOffsetPoints(middlePlineOrif, p.Radius);
            }
            CADPolylineHelper.ReplacePoints(plLeft, tr, leftOffsetPoints.ToArray());
            for (int i = 0; i < rightOffsetPoints.Count; i++)
                CADPolylineHelper.ReplacePoints(plRight, tr, rightOffsetPoints.ToArray());
        }

        public void Update(Pipe pipe)
        {
            // Only the three double-line modes are drawn by this class; any other mode erases
            // existing polylines and returns without opening a transaction.
            switch (DrawMode)
            {
                case PipeDrawMode.DoubleLineAllWidth:
                case PipeDrawMode.DoubleLineBorders:
                case PipeDrawMode.DoubleLineOuterWidth:
                    break;
                default:
                    DeleteFromDrawing();
                    return;
            }
            using (TransactionWrapper tr = helper.Doc.StartTransaction())
            {
                Polyline3d plLeft = null;
                Polyline3d plRight = null;
                Polyline3d plMiddle = null;
                if (!IsDrawn)
                {
                    plLeft = tr.CreateEntity<Polyline3d>(helper.LayerName);
                    plRight = tr.CreateEntity<Polyline3d>(helper.LayerName);
                    plMiddle = tr.CreateEntity<Polyline3d>(helper.LayerName);
                    // New polylines get two placeholder vertices; refresh replaces them with the
                    // real geometry before the commit.
                    plLeft.AddPoints(new Point3d(), new Point3d(1, 1, 1));
                    plRight.AddPoints(new Point3d(), new Point3d(1, 1, 1));
                    plMiddle.AddPoints(new Point3d(), new Point3d(1, 1, 1));
                    // XData ties each polyline to the network id and this pipe id.
                    var netData = new NetworkEntityData(helper.NetworkId, PipeId);
                    helper.XData.SaveData(tr, plLeft, netData);
                    helper.XData.SaveData(tr, plRight, netData);
                    helper.XData.SaveData(tr, plMiddle, netData);
                    // From here IsDrawn is true, so later calls open these polylines for write
                    // instead of creating new ones.
                    Polyline3dLeft = plLeft.ObjectId;
                    Polyline3dMiddle = plMiddle.ObjectId;
                    Polyline3dRight = plRight.ObjectId;
                }
                else
                {
                    plLeft = tr.GetObjectWrite<Polyline3d>(Polyline3dLeft);
                    plRight = tr.GetObjectWrite<Polyline3d>(Polyline3dRight);
                    plMiddle = tr.GetObjectWrite<Polyline3d>(Polyline3dMiddle);
                }
                refresh(plLeft, plRight, plMiddle, pipe, tr);
                tr.Commit();
            }
        }

        /// <summary>
        /// Recolours all three polylines with the pipe's current colour without touching the
        /// geometry; does nothing when not drawn.
        /// </summary>
        public void RefreshColor(Pipe pipe)
        {
            if (!IsDrawn) return;
            using (TransactionWrapper tr = helper.Doc.StartTransaction())
            {
                Polyline3d plLeft = null; ;
                Polyline3d plRight = null;
                Polyline3d plMiddle = null;
                plLeft = tr.GetObjectWrite<Polyline3d>(Polyline3dLeft);
                plRight = tr.GetObjectWrite<Polyline3d>(Polyline3dRight);
                plMiddle = tr.GetObjectWrite<Polyline3d>(Polyline3dMiddle);
                var color = helper.GetColor(pipe);
                plLeft.Color = color;
                plRight.Color = color;
                plMiddle.Color = color;
                tr.Commit();
            }
        }
        /// <summary>
        /// Stores the mode first because Update(Pipe) and refresh read DrawMode to decide whether
        /// and how to draw.
        /// </summary>
        public void Update(PipeDrawMode drawMode,Pipe p)
        {
            DrawMode = drawMode;
            Update(p);
        }
    }

    /// <summary>
    /// Pipe entity for the 3D layout that combines a single-line and a double-line representation
    /// of one pipe.
    /// </summary>
    internal class PipeEntityLayout3d : PipeEntity
    {
        public SinglePipe3d SinglePipe { get; private set; } = null;
        public DoublePipe3d DoublePipe { get; private set; } = null;

        public PipeEntityLayout3d(int pipeId, LayoutHelper helper) : base(pipeId, helper)
        {
            SinglePipe = new SinglePipe3d(pipeId, Helper);
            DoublePipe = new DoublePipe3d(pipeId, Helper);
        }

        /// <summary>
        /// Erases whatever the current representations have drawn before taking over the given
        /// ones; the null checks cover a current field that is null.
        /// </summary>
        public void SetExisting(SinglePipe3d single, DoublePipe3d doublePipe)
        {
            if (SinglePipe?.IsDrawn ?? false) SinglePipe.DeleteFromDrawing();
            if (DoublePipe?.IsDrawn ?? false) DoublePipe.DeleteFromDrawing();
            SinglePipe = single;
            DoublePipe = doublePipe;
        }

        public override void DeleteFromDrawing()
        {
            SinglePipe?.DeleteFromDrawing();
            DoublePipe?.DeleteFromDrawing();
        }

        public override void Refresh(Pipe p)
        {
            // A representation left null by SetExisting is recreated before both are updated with
            // the same mode; DoublePipe erases itself for modes it does not draw.
            if (SinglePipe == null) SinglePipe = new SinglePipe3d(PipeId, Helper);
            if (DoublePipe == null) DoublePipe = new DoublePipe3d(PipeId, Helper);
            SinglePipe.Update(DrawMode, p);
            DoublePipe.Update(DrawMode, p);
        }

        public override void RefreshColors(Pipe p)
        {
            SinglePipe?.RefreshColor(p);
            DoublePipe?.RefreshColor(p);
        }

        public override void UpdatePipeDrawMode(PipeDrawMode newMode, Pipe p)
        {
			// Redraws both representations through Refresh with the entity's DrawMode.
			Refresh(p);
		}

        /// <summary>
        /// Returns the ids currently drawn: one polyline from SinglePipe and the three from
        /// DoublePipe; id is not read.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            ElementEntities entities = new ElementEntities();
            if (SinglePipe.IsDrawn) entities.Entities.Add(SinglePipe.Polyline3d);
            if (DoublePipe.IsDrawn)
            {
                entities.Entities.Add(DoublePipe.Polyline3dLeft);
                entities.Entities.Add(DoublePipe.Polyline3dMiddle);
                entities.Entities.Add(DoublePipe.Polyline3dRight);
            }
            return entities;
        }
    }
}
