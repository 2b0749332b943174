/*
 * Builds AutoCAD solids by sweeping a profile along a path: circles for cylinders, a rectangle for
 * a cuboid, and a ComplexSolidProfile whose inner entities are swept too and subtracted as holes.
 * Each builder makes the result through the TransactionWrapper, then erases or disposes the
 * temporary paths and profiles it used, so only the returned solid is left. The profile-based
 * builders rotate the profile first with FixProfileRotation, which turns about the world origin,
 * and only then move it to the path start. The file also unites solids and builds a cone frustum
 * placed by its base point.
 */
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;

namespace CadPlugin.Common
{
    public static class CADSolid3dHelper
    {
        public static Solid3d CreateCylinderAlignedTo(TransactionWrapper tw, MyUtilities.Geometry.Point3d start, MyUtilities.Geometry.Point3d end, double diameter)
        {
            // The vector from start to end sets both the direction and the length of the cylinder,
            // so a start equal to end gives a zero-length path.
            MyUtilities.Geometry.Vector3d centerVector = start.GetVectorTo(end);
            return CreateCylinderAlignedTo(tw, start, centerVector, diameter);

        }
        public static Solid3d CreateCylinderAlignedTo(TransactionWrapper tr, MyUtilities.Geometry.Point3d start, MyUtilities.Geometry.Vector3d centerVector, double diameter)
        {
            // Only the solid goes into the database; the line and circle are temporary sweep
            // inputs that are disposed after the sweep.
            Solid3d cylinder = tr.CreateEntity<Solid3d>();
            Line line = new Line();
            line.StartPoint = start.ToCADPoint();
            line.EndPoint = start.Add(centerVector).ToCADPoint();
            var circle = new Circle();
            circle.Center = line.StartPoint;
            circle.Diameter = diameter;
            var x = new SweepOptionsBuilder();
            // AlignSweepEntityToPath turns the circle, drawn in the XY plane at the start point,
            // perpendicular to the line, so the diameter is measured across the cylinder whatever
            // the direction.
            x.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            x.BasePoint = line.StartPoint;

            cylinder.CreateSweptSolid(circle, line, x.ToSweepOptions());
            line.Dispose();
            circle.Dispose();
            return cylinder;
        }
        public static Solid3d CreateSolidAlongHelix(TransactionWrapper tw, Helix helix, double diameter, ComplexSolidProfileManager profileFactory)
        {
            var x = new SweepOptionsBuilder();
            x.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            x.BasePoint = helix.StartPoint;
            // The step from parameter 0 to 0.01 gives the helix direction at its start, which
            // FixProfileRotation uses to turn the profile.
            var startPoint = helix.GetPointAtParameter(0);
            var nextPoint = helix.GetPointAtParameter(0.01);

            var profile = profileFactory.GetProfile();
            FixProfileRotation(profile, startPoint, nextPoint);
            // The profile is rotated about the origin first and only then moved to the helix
            // start; in the other order the rotation would swing it away from the start point.
            var m = Matrix3d.Displacement(helix.StartPoint.GetAsVector());
            profile.TransformAll(m);
            var solid = tw.CreateEntity<Solid3d>();
            

            try
            {
                solid.CreateSweptSolid(profile.BaseProfileEntity, helix, x.ToSweepOptions());
                // Each inner entity is swept along the same helix and subtracted from the outer
                // solid, which leaves hollows in it; the helper solid is erased afterwards.
                foreach (var item in profile.InnerEntities)
                {
                    var innerSolid = tw.CreateEntity<Solid3d>();
                    innerSolid.CreateSweptSolid(item, helix, x.ToSweepOptions());
                    solid.BooleanOperation(BooleanOperationType.BoolSubtract, innerSolid);
                    innerSolid.Erase();
                }

            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                string message = "Error occured while trying to draw Solid3d with Helix." + ex.Message;
                message += "\nKeep Helix?";
                if (MessageBox.Show(message, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // On a Yes answer, copies of the profile and helix are committed in a separate
                    // transaction, so they stay in the drawing even if the caller's transaction is
                    // not committed. The returned solid may then be empty.
                    using var transactionReset = tw.Doc.StartTransaction(false);
                    var profileClone = (Entity)profile.BaseProfileEntity.Clone();
                    var helixClone = (Entity)helix.Clone();
                    transactionReset.MS.AppendEntity(profileClone);
                    transactionReset.MS.AppendEntity(helixClone);
                    transactionReset.Tr.AddNewlyCreatedDBObject(profileClone, true);
                    transactionReset.Tr.AddNewlyCreatedDBObject(helixClone, true);
                    transactionReset.Commit();
                }
            }
            finally
            {
                // The profile is disposed whether or not the sweep succeeded; its copies in the
                // drawing are separate objects.
                profile.Dispose();
            }
            return solid;


        }


        public static Solid3d CreateCylinderAlongHelix(TransactionWrapper tw, Helix helix, double diameter)
        {
            var x = new SweepOptionsBuilder();
            x.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            x.BasePoint = helix.StartPoint;
            var c = new Circle();
            c.Center = helix.StartPoint;
            c.Diameter = diameter;
            var solid = tw.CreateEntity<Solid3d>();

            try
            {
                tw.CreateEntity<Solid3d>();
                solid.CreateSweptSolid(c, helix, x.ToSweepOptions());
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                string message = "Error occured while trying to draw Solid3d with Helix." + ex.Message;
                message += "\nKeep Helix?";
                // Unlike the profile overload, the copies go into the caller's own transaction and
                // model space, so they are kept only if the caller commits.
                if (MessageBox.Show(message, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    var circleClone = (Circle)c.Clone();
                    var helixClone = (Entity)helix.Clone();
                    tw.MS.AppendEntity(circleClone);
                    tw.MS.AppendEntity(helixClone);
                    tw.Tr.AddNewlyCreatedDBObject(circleClone, true);
                    tw.Tr.AddNewlyCreatedDBObject(helixClone, true);
                }
            }
            finally
            {
                c.Dispose();
            }
            return solid;
        }
        public static Solid3d CreateCylinderAlongPath(TransactionWrapper tr, Polyline path, double diameter, Solid3d solidToUpdate = null)
        {
            // Diameters below 0.005, including zero and negative values, are raised to 0.005 so
            // the sweep always has a profile of nonzero size.
            if (diameter < 0.005) diameter = 0.005;
            // When solidToUpdate is given, the sweep writes the new shape into that existing solid
            // instead of making a new entity.
            Solid3d cylinder = solidToUpdate ?? tr.CreateEntity<Solid3d>();
            var circle = new Circle();
            circle.Center = path.StartPoint;
            circle.Diameter = diameter;
            var p = new SweepOptionsBuilder();
            p.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            p.BasePoint = path.StartPoint;
            cylinder.CreateSweptSolid(circle, path, p.ToSweepOptions());
            circle.Dispose();
            return cylinder;
        }
        public static Solid3d CreateCylinderAlongPath(TransactionWrapper tr, IEnumerable<MyUtilities.Geometry.Point3d> points, double diameter, Solid3d solidToUpdate = null)
        {
            // An empty point sequence returns null before anything is created; with points, the
            // first one is the base point of the circle and of the sweep.
            if (!points.Any()){ return null; }
            if (diameter < 0.005) diameter = 0.005;
            Solid3d cylinder = solidToUpdate ?? tr.CreateEntity<Solid3d>();
            Point3d basePoint = points.First().ToCADPoint();
            Polyline3d path = tr.CreateEntity<Polyline3d>();
            foreach (var item in points)
                path.AppendPoint(item.ToCADPoint());
            var circle = new Circle();
            circle.Center = basePoint;
            circle.Diameter = diameter;
            var p = new SweepOptionsBuilder();
            p.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            p.BasePoint = basePoint;
            try
            {
                // A failed sweep is only reported in a message box; the path is still erased and
                // the solid is still returned.
                cylinder.CreateSweptSolid(circle, path, p.ToSweepOptions());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error with sweeping solid3d" + ex.Message);

            }

            circle.Dispose();
            path.Erase();
            return cylinder;
        }
        public static Solid3d CreateCylinderAlongSpline(TransactionWrapper tr, IEnumerable<MyUtilities.Geometry.Point3d> points, double diameter, Solid3d solidToUpdate = null)
        {
            if (!points.Any()) { return null; }
            if (diameter < 0.005) diameter = 0.005;
            Solid3d cylinder = solidToUpdate ?? tr.CreateEntity<Solid3d>();
            Point3d basePoint = points.First().ToCADPoint();
            // The spline path is created through the transaction and erased after the sweep.
            Spline path = tr.CreateEntity<Spline>();
            // Indexes the spline already has are overwritten and later ones are inserted, so every
            // input point becomes a fit point in order, whatever count the new spline starts with.
            int j = 0;
            foreach (var item in points)
            {
                if (j < path.NumFitPoints)
                    path.SetFitPointAt(j, item.ToCADPoint());
                else
                    path.InsertFitPointAt(j, item.ToCADPoint());
                j++;
            }
            var circle = new Circle();
            circle.Center = basePoint;
            circle.Diameter = diameter;
            var p = new SweepOptionsBuilder();
            p.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            p.BasePoint = basePoint;
            try
            {
                cylinder.CreateSweptSolid(circle, path, p.ToSweepOptions());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error with sweeping solid3d" + ex.Message);

            }

            circle.Dispose();
            path.Erase();
            return cylinder;
        }
        public static Solid3d CreateCuboidAlongPath(TransactionWrapper tr, IEnumerable<MyUtilities.Geometry.Point3d> points, double lengthX,
        double lengthY)
        {
            if (!points.Any()) { return null; }
            Solid3d cuboid = tr.CreateEntity<Solid3d>();
            Point3d basePoint = points.First().ToCADPoint();
            // Both the path and the profile here are plain objects outside the database and are
            // disposed after the sweep.
            Polyline3d path = new Polyline3d();
            foreach (var item in points)
                path.AppendPoint(item.ToCADPoint());

            double x = basePoint.X;
            double y = basePoint.Y;
            double z = basePoint.Z;

            // The rectangle is centered on the base point in its XY plane. For example, lengthX 4,
            // lengthY 2 and base (0,0,0) give corners (-2,1), (2,1), (2,-1), (-2,-1), and the
            // sweep then turns it to face the path.
            double halfLengthX = lengthX / 2;
            double halfLengthY = lengthY / 2;
            Polyline3d profile = new Polyline3d();
            profile.Closed = true;
            var profilePoints = new Point3d[4];
            profilePoints[0] = new Point3d(x - halfLengthX, y + halfLengthY, basePoint.Z);
            profilePoints[1] = new Point3d(x + halfLengthX, y + halfLengthY, basePoint.Z);
            profilePoints[2] = new Point3d(x + halfLengthX, y - halfLengthY, basePoint.Z);
            profilePoints[3] = new Point3d(x - halfLengthX, y - halfLengthY, basePoint.Z);

            for (int i = 0; i < 4; i++)
                profile.AppendPoint(profilePoints[i]);


            var p = new SweepOptionsBuilder();
            p.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            p.BasePoint = basePoint;

            cuboid.CreateSweptSolid(profile, path, p.ToSweepOptions());
            System.Diagnostics.Debug.Assert(false, "Check if Polyline needs to be appended and then removed from database");
            profile.Dispose();
            path.Dispose();

            return cuboid;
        }
        private static void FixProfileRotation(ComplexSolidProfile profile, Point3d start, Point3d next)
        {

            // Both points are projected onto the XY plane, so only the horizontal direction of the
            // path start affects the result.
            var vectorToHelix = start.GetAs2d().GetVectorTo(next.GetAs2d()).FromCADVector();
            var xAxis = Autodesk.AutoCAD.Geometry.Vector2d.XAxis.FromCADVector();

            double angle = xAxis.GetAngleDeg(vectorToHelix);
            double newAngle = 90 + angle;
            // The rotation is 180 degrees when the angle between the X axis and that direction is
            // positive, otherwise 0, which leaves the profile unchanged. The turn is about the Z
            // axis through the world origin, so callers must rotate before moving the profile to
            // the path start.
            newAngle = angle > 0 ? 180 : 0;
            double newAngleInRadians = MyUtilities.Helpers.Calculations.DegreesToRadians(newAngle);
            var rotationMatrix = Matrix3d.Rotation(newAngleInRadians, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, Point3d.Origin);
            profile.TransformAll(rotationMatrix);

        }
        public static Solid3d CreateSolidAlongPath(TransactionWrapper tr, IEnumerable<MyUtilities.Geometry.Point3d> points, ComplexSolidProfileManager profileManager)
        {
            if (!points.Any()) { return null; }
            using var profile = profileManager.GetProfile();
            var start = points.First().ToCADPoint();
            // ElementAt(1) needs at least two points; a single point throws here.
            FixProfileRotation(profile, points.First().ToCADPoint(), points.ElementAt(1).ToCADPoint());
            var m = Matrix3d.Displacement(start.GetAsVector());
            profile.BaseProfileEntity.TransformBy(m);
            var firstPoint = points.First();
            var lastPoint = points.Last();
            // A path whose ends lie within 0.01 of each other gets its last point replaced by the
            // first point raised 0.01 in Z, so the path does not close on itself. For example,
            // (0,0,0), (10,0,0), (0,0,0.005) ends as (0,0,0), (10,0,0), (0,0,0.01).
            if (firstPoint.GetVectorTo(lastPoint).Length < 0.01)
            {

                var point = points.ToList();
                point[point.Count-1] = new MyUtilities.Geometry.Point3d(firstPoint.X, firstPoint.Y, firstPoint.Z + 0.01);
                points = point;
            }
            var solid = tr.CreateEntity<Solid3d>();
            var path = tr.CreateEntity<Polyline3d>();
            foreach (var item in points)
                path.AppendPoint(item.ToCADPoint());
            var p = new SweepOptionsBuilder();
            p.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            p.BasePoint = start;
            try
            {
                // An exception from the outer sweep is swallowed, and the inner sweeps and
                // subtractions still run on whatever the solid then holds.
                solid.CreateSweptSolid(profile.BaseProfileEntity, path, p.ToSweepOptions());
            }
            catch (Exception)
            {
            }
            foreach (var item in profile.InnerEntities)
            {
                var innerSolid = tr.CreateEntity<Solid3d>();
                // Inner entities are moved to the start point here, one at a time, with the same
                // displacement the outer profile got.
                item.TransformBy(m);
                innerSolid.CreateSweptSolid(item, path, p.ToSweepOptions());
                solid.BooleanOperation(BooleanOperationType.BoolSubtract, innerSolid);
                innerSolid.Erase();

            }
            path.Erase();
            return solid;
        }
        public static Solid3d CreateSolidAlongPath(TransactionWrapper tr,
        Polyline path, ComplexSolidProfileManager profileManager)
        {

            using var profile = profileManager.GetProfile();
            // Each polyline vertex becomes a 3D point at the polyline's elevation; the first two
            // points set the profile rotation and the first one sets the base point.
            var points = path.GetPoints().Select(x => x.FromCADPoint().GetWithHeight(path.Elevation)).ToList();
            if (!points.Any()) { return null; }
            Point3d basePoint = points.First().ToCADPoint();
            FixProfileRotation(profile,
                points.First().ToCADPoint(), points.ElementAt(1).ToCADPoint());
            var m = Matrix3d.Displacement(basePoint.GetAsVector());
            profile.BaseProfileEntity.TransformBy(m);
            var firstPoint = points.First();
            var lastPoint = points.Last();
            if (firstPoint.GetVectorTo(lastPoint).Length < 0.01)
            {

                var point = points.ToList();
                point[point.Count - 1] = new MyUtilities.Geometry.Point3d(firstPoint.X, firstPoint.Y, firstPoint.Z + 0.01);
                points = point;
            }
            var solid = tr.CreateEntity<Solid3d>();
            var p = new SweepOptionsBuilder();
            p.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            p.BasePoint = basePoint;
            // This overload sweeps along the given polyline itself and does not erase it, since it
            // belongs to the caller.
            solid.CreateSweptSolid(profile.BaseProfileEntity, path, p.ToSweepOptions());

            foreach (var item in profile.InnerEntities)
            {
                var innerSolid = tr.CreateEntity<Solid3d>();
                item.TransformBy(m);
                innerSolid.CreateSweptSolid(item, path, p.ToSweepOptions());
                solid.BooleanOperation(BooleanOperationType.BoolSubtract, innerSolid);
                innerSolid.Erase();
            }
            return solid;
        }
        /// <summary>
        /// Starts from a new empty solid and unites every input into it. The united input solids
        /// are always erased, so eraseSolids has no effect; one that cannot be united is kept.
        /// </summary>
        public static Solid3d UnionSolids(this TransactionWrapper tw, bool eraseSolids = false, params Solid3d[] solids)
        {

            // Inputs are united into this new empty solid one at a time, so after the loop it
            // holds the union of every input that united without error.
            var firstSolid = tw.CreateEntity<Solid3d>();
            foreach (var item in solids)
            {
                bool isButtonPressed = true;
                bool isError = false;
                try
                {
                    firstSolid.BooleanOperation(BooleanOperationType.BoolUnite, item);
                }
                catch (Exception ex)
                {
                    isError = true;
                }

                if (isButtonPressed && !isError)
                    item.Erase();
                // An input that failed to unite is kept and coloured violet.
                if (isError)
                    item.Color = Color.FromColor(System.Drawing.Color.Violet);

            }
            return firstSolid;


        }
        public static Solid3d CreateCircularCutCone(TransactionWrapper tw, Point3d bottom, double height, double bottomDiameter,
            double topDiameter)
        {
            var doc = tw.Db;
            var solid = tw.Tr.CreateEntity<Solid3d>(tw.MS, null);
            // Half the height is needed because the frustum is created centered on the origin in
            // Z. For example, with height 10 and bottom (5,5,0) the shift is from (0,0,-5) to
            // (5,5,0), that is (5,5,5), which moves the span from Z -5 to 5 onto Z 0 to 10.
            var heightFinal = height / 2.0;
            // The bottom radius is passed for both the X and Y radii of the base, so the base is
            // circular, and the top radius sets the smaller or larger upper face.
            solid.CreateFrustum(height, bottomDiameter / 2.0, bottomDiameter / 2.0, topDiameter / 2.0);
            solid.TransformBy(Matrix3d.Displacement(new Point3d(0, 0, -heightFinal).GetVectorTo(bottom)));
            return solid;

        }
        public static Solid3d CreateEccentricCutCone(TransactionWrapper tr, Point3d bottom, Point3d top, double bottomDiameter,
            double topDiameter)
        {
            // The two circles are created through the wrapper with their centers and diameters
            // set, then erased and disposed before returning, so only the solid stays.
            var solid = tr.CreateEntity<Solid3d>();
            var circleBottom = tr.CreateEntity<Circle>();
            var circleTop = tr.CreateEntity<Circle>();
            circleBottom.Center = bottom;
            circleTop.Center = top;
            circleBottom.Diameter = bottomDiameter;
            circleTop.Diameter = topDiameter;

            circleBottom.Erase();
            circleTop.Erase();
            circleBottom.Dispose();
            circleTop.Dispose();



            return solid;
        }


    }
}
