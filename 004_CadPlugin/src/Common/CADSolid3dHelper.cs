/*
 * Builds AutoCAD 3D solids by sweeping a profile along a path: straight lines, helices, 2D and 3D
 * polylines or splines, plus frustum and lofted cones and a union helper. Each sweep builder
 * follows the same order. It creates or reuses a Solid3d through the wrapper's CreateEntity,
 * builds a profile entity placed at the path start, sets align-to-path sweep options based at that
 * start, and calls CreateSweptSolid. Complex profiles from a ComplexSolidProfileManager are first
 * rotated by FixProfileRotation or its inline copy and then moved to the start point. Their inner
 * entities are swept into temporary solids that are subtracted to leave hollows and then erased.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MyUtilities.Geometry;
using MyUtilities.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CadPlugin.Common {

    public class CADSolid3dHelper {


        /// <summary>
        /// Create cylinder from start to end with the given diameter
        /// </summary>
        public static Solid3d CreateCylinderAlignedTo(TransactionWrapper data, MyUtilities.Geometry.Point3d start, MyUtilities.Geometry.Point3d end, double diameter) {
            // The vector runs from start to end, so the other overload ends the cylinder exactly
            // at end.
            var vector = start.GetVectorTo(end);
            return CreateCylinderAlignedTo(data, start, vector, diameter);
        }

        /// <summary>
        /// The sweep path is a line from start to start + centerVector, and its length sets the
        /// cylinder length. Align-to-path turns the circle so it lies perpendicular to the line.
        /// The line and circle are never added to the database and are disposed after the sweep;
        /// only the solid comes from the wrapper.
        /// </summary>
        public static Solid3d CreateCylinderAlignedTo(TransactionWrapper tr, MyUtilities.Geometry.Point3d start, MyUtilities.Geometry.Vector3d centerVector, double diameter) {
            Solid3d solid = tr.CreateEntity<Solid3d>();
            var path = new Line();
            path.StartPoint = start.ToCADPoint();
            path.EndPoint = start.Add(centerVector).ToCADPoint();

            var sweepProfile = new Circle();
            sweepProfile.Center = path.StartPoint;
            sweepProfile.Diameter = diameter;

            var SOB = new SweepOptionsBuilder();
            SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            SOB.BasePoint = path.StartPoint;
            solid.CreateSweptSolid(sweepProfile, path, SOB.ToSweepOptions());
            path.Dispose();
            sweepProfile.Dispose();
            return solid;
        }


        public static Solid3d CreateSolidAlongHelix(TransactionWrapper tw, Helix helix, double diameter,ComplexSolidProfileManager profileFactory) {
            var SOB = new SweepOptionsBuilder();
            SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            SOB.BasePoint = helix.StartPoint;

            // Sampling the helix at parameters 0 and 0.01 gives two close points whose difference
            // approximates the helix's starting direction.
            var initialPoint = helix.GetPointAtParameter(0);
            var nextPoint = helix.GetPointAtParameter(0.01);

            var profile = profileFactory.GetProfile();
            // The profile is rotated about the origin before it is moved. Doing the displacement
            // first would swing the moved profile around the origin and away from the helix start.
            FixProfileRotation(profile, initialPoint, nextPoint);

            var dislocation = Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(helix.StartPoint.GetAsVector());
            profile.TransformAll(dislocation);

            Solid3d solid = tw.CreateEntity<Solid3d>();
            try {
                solid.CreateSweptSolid(profile.BaseProfileEntity, helix, SOB.ToSweepOptions());

                // Each inner profile becomes its own swept solid and is subtracted from the main
                // solid to cut a hollow. The temporary solid is then erased.
                foreach (var innerProfile in profile.InnerEntities) {
                    Solid3d innerSolid = tw.CreateEntity<Solid3d>();
                    innerSolid.CreateSweptSolid(innerProfile, helix, SOB.ToSweepOptions());
                    solid.BooleanOperation(BooleanOperationType.BoolSubtract, innerSolid);
                    innerSolid.Erase();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                string message = "Error occured while trying to draw Solid3d with Helix." + ex.Message;
                message += "\nKeep Helix?";
                if (System.Windows.Forms.MessageBox.Show(message, "", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes) {
                    var circleClone = profile.BaseProfileEntity.Clone() as Entity;
                    var helixClone = helix.Clone() as Entity;
                    tw.MS.AppendEntity(circleClone);
                    tw.MS.AppendEntity(helixClone);
                    tw.Tr.AddNewlyCreatedDBObject(circleClone, true);
                    tw.Tr.AddNewlyCreatedDBObject(helixClone, true);
                }
            }
            finally {
                // Disposing in finally releases the profile entities whether the sweep succeeded
                // or not.
                profile.Dispose();
            }

            return solid;
        }

        /// <summary>
        /// Same flow as CreateSolidAlongHelix but with a plain circle of the given diameter, so no
        /// rotation or inner subtraction is needed.
        /// </summary>
        public static Solid3d CreateCylinderAlongHelix(TransactionWrapper tw, Helix helix, double diameter) {
            var SOB = new SweepOptionsBuilder();
            SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            SOB.BasePoint = helix.StartPoint;

            // create circles
            Circle outerCircle = new Circle();
            outerCircle.Center = helix.StartPoint;
            outerCircle.Diameter = diameter;

            Solid3d solid = tw.CreateEntity<Solid3d>();
            try {
                Solid3d secSolid = tw.CreateEntity<Solid3d>();
                // The circle is already centred on the helix start. With align-to-path and the
                // helix start as base point, the circle is turned perpendicular to the helix
                // there.
                solid.CreateSweptSolid(outerCircle, helix, SOB.ToSweepOptions());
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex) {
                string message = "Error occured while trying to draw Solid3d with Helix." + ex.Message;
                message += "\nKeep Helix?";
                if (System.Windows.Forms.MessageBox.Show(message, "", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes) {
                    var circleClone = outerCircle.Clone() as Circle;
                    var helixClone = helix.Clone() as Entity;
                    tw.MS.AppendEntity(circleClone);
                    tw.MS.AppendEntity(helixClone);
                    tw.Tr.AddNewlyCreatedDBObject(circleClone, true);
                    tw.Tr.AddNewlyCreatedDBObject(helixClone, true);
                }
            }
            finally {
                // The circle is a temporary profile outside the database, so it is disposed here.
                // Clones kept for the user are separate objects.
                outerCircle.Dispose();
            }

            return solid;
        }

        /// <summary>
        /// When solidToUpdate is given, the sweep is written into that solid and no new entity is
        /// created. The polyline path belongs to the caller and is left in place.
        /// </summary>
        public static Solid3d CreateCylinderAlongPath(TransactionWrapper tr, Polyline path, double diameter, Solid3d solidToUpdate = null) {
            // Diameters below 0.005, including zero or negatives, are raised to 0.005. For
            // example, 0 becomes 0.005 and 0.01 is kept.
            if (diameter < 0.005) diameter = 0.005;
            var solid = solidToUpdate;
            if (solid == null) solid = tr.CreateEntity<Solid3d>();

            // create circles
            Circle outerCircle = new Circle();
            outerCircle.Center = path.StartPoint;
            outerCircle.Diameter = diameter;

            var SOB = new SweepOptionsBuilder();
            SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            SOB.BasePoint = path.StartPoint;
            solid.CreateSweptSolid(outerCircle, path, SOB.ToSweepOptions());

            outerCircle.Dispose();
            return solid;
        }


        public static Solid3d CreateCylinderAlongPath(TransactionWrapper tr, IEnumerable<MyUtilities.Geometry.Point3d> points, double diameter, Solid3d solidToUpdate = null) {
            // An empty point sequence yields null rather than a solid.
            if (!points.Any()) return null;

            if (diameter < 0.005) diameter = 0.005;
            var solid = solidToUpdate;
            if (solid == null) solid = tr.CreateEntity<Solid3d>();
            var firstPoint = points.First().ToCADPoint();
            // The 3D polyline path comes from the wrapper and is erased after the sweep. Only the
            // swept solid survives.
            var path = tr.CreateEntity<Polyline3d>();
            foreach (var point in points)
                path.AppendPoint(point.ToCADPoint());

            // create circles
            Circle outerCircle = new Circle();
            outerCircle.Center = firstPoint;
            outerCircle.Diameter = diameter;

            var SOB = new SweepOptionsBuilder();
            SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            SOB.BasePoint = firstPoint;
            try {
                solid.CreateSweptSolid(outerCircle, path, SOB.ToSweepOptions());
            }
            catch (System.Exception ex) {
                MessageBox.Show("Error with sweeping solid3d" + ex.Message);
            }

            outerCircle.Dispose();
            path.Erase();
            return solid;
        }

        public static Solid3d CreateCylinderAlongSpline(TransactionWrapper tr, IEnumerable<MyUtilities.Geometry.Point3d> points, double diameter, Solid3d solidToUpdate = null) {
            if (!points.Any()) return null;

            if (diameter < 0.005) diameter = 0.005;
            var solid = solidToUpdate;
            if (solid == null) solid = tr.CreateEntity<Solid3d>();
            var firstPoint = points.First().ToCADPoint();
            // Points are written as spline fit points. Slots that already exist are overwritten,
            // and further points are inserted at the next index, so the fit points follow the
            // input order.
            var path = tr.CreateEntity<Spline>() as Spline;
            int sequence = 0;
            foreach (var point in points) {
                if(sequence < path.NumFitPoints)
                    path.SetFitPointAt(sequence, point.ToCADPoint());
                else
                    path.InsertFitPointAt(sequence, point.ToCADPoint());
                sequence++;
            }

            // create circles
            Circle outerCircle = new Circle();
            // The circle sits at the first point. Align-to-path then turns it perpendicular to the
            // spline's start tangent.
            outerCircle.Center = firstPoint;
            outerCircle.Diameter = diameter;

            var SOB = new SweepOptionsBuilder();
            SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            SOB.BasePoint = firstPoint;
            try {
                solid.CreateSweptSolid(outerCircle, path, SOB.ToSweepOptions());
            }
            catch (System.Exception ex) {
                MessageBox.Show("Error with sweeping solid3d" + ex.Message);
            }

            outerCircle.Dispose();
            return solid;
        }

        /// <summary>
        /// Sweeps a rectangle of lengthX by lengthY along the 3D polyline through the points. Both
        /// the path and the cross-section stay outside the database and are disposed.
        /// </summary>
        public static Solid3d CreateCuboidAlongPath(TransactionWrapper tr, IEnumerable<MyUtilities.Geometry.Point3d> points, double lengthX, double lengthY) {
            if (!points.Any()) return null;
            var solid = tr.CreateEntity<Solid3d>();
            var firstPoint = points.First().ToCADPoint();
            var path = new Polyline3d();
            foreach (var point in points)
                path.AppendPoint(point.ToCADPoint());

            // create rectangular cross section
            double x = firstPoint.X, y = firstPoint.Y, z = firstPoint.Z, halfLengthX = lengthX/2, halfLengthY = lengthY/2;
            var crossSection = new Polyline3d();
            crossSection.Closed = true;
            var points2 = new Autodesk.AutoCAD.Geometry.Point3d[4];
            points2[0] = new Autodesk.AutoCAD.Geometry.Point3d(x - halfLengthX, y + halfLengthY, firstPoint.Z);
            points2[1] = new Autodesk.AutoCAD.Geometry.Point3d(x + halfLengthX, y + halfLengthY, firstPoint.Z);
            points2[2] = new Autodesk.AutoCAD.Geometry.Point3d(x + halfLengthX, y - halfLengthY, firstPoint.Z);
            points2[3] = new Autodesk.AutoCAD.Geometry.Point3d(x - halfLengthX, y - halfLengthY, firstPoint.Z);
            for (int i = 0; i < 4; i++) {
                crossSection.AppendPoint(points2[i]);
            }

            var SOB = new SweepOptionsBuilder();
            SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
            SOB.BasePoint = firstPoint;
            solid.CreateSweptSolid(crossSection, path, SOB.ToSweepOptions());

            System.Diagnostics.Debug.Assert(false, "Check if Polyline needs to be appended and then removed from database");
            crossSection.Dispose();
            path.Dispose();
            return solid;
        }


        /// <summary>
        /// Works only in XY. It measures the angle from the X axis to the start-to-next direction
        /// with GetAngleDeg, then rotates every profile entity about the Z axis through the origin.
        /// </summary>
        private static void FixProfileRotation(ComplexSolidProfile profile, Autodesk.AutoCAD.Geometry.Point3d start, Autodesk.AutoCAD.Geometry.Point3d next) {
            var currentVector = CADGraphicsConverter.FromCADVector(start.GetAs2d().GetVectorTo(next.GetAs2d()));
            var todo = CADGraphicsConverter.FromCADVector(Autodesk.AutoCAD.Geometry.Vector2d.XAxis);
            var angle = todo.GetAngleDeg(currentVector);
            var newAngle = 90 + angle;
            // Only the sign of the angle matters for the rotation used. A positive angle flips the
            // profile by 180 degrees, and zero or negative leaves it at 0 degrees.
            newAngle = angle > 0 ? 180 : 0;
            var rad = Calculations.DegreesToRadians(newAngle);
            // Rotating about the origin assumes the profile is still built around the origin.
            // Callers apply this before moving the profile to the path start.
            var baseToNextRot = Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(rad, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, new Autodesk.AutoCAD.Geometry.Point3d());
            profile.TransformAll(baseToNextRot);
        }

        /// <summary>
        /// Return a valid solid along the path, doesn't delete inner polyline path
        /// </summary>
        public static Solid3d CreateSolidAlongPath(TransactionWrapper tr, IEnumerable<MyUtilities.Geometry.Point3d> points, ComplexSolidProfileManager profileManager) {
            if (!points.Any()) return null;
            using (var profile = profileManager.GetProfile()) {
                var firstPoint = points.First().ToCADPoint();
                FixProfileRotation(profile, points.First().ToCADPoint(), points.ElementAt(1).ToCADPoint());
                var displacement = Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(firstPoint.GetAsVector());
                profile.BaseProfileEntity.TransformBy(displacement);
                // apparently there is a bug in autocad when trying to sweep an entity along a vertex that matches with the startpoint
                // because in those cases it checks if there are intersections and there are none so it fails
                // lets fix it
                var solidStart = points.First();
                var solidEnd = points.Last();
                // With start (0,0,0) and end (0,0.005,0), the distance 0.005 is below 0.01, so the
                // last point becomes (0,0,0.01). This keeps the path's end off its start vertex.
                if (solidStart.GetVectorTo(solidEnd).Length < 0.01) {
                    var newList = points.ToList();
                    newList[newList.Count - 1] = new MyUtilities.Geometry.Point3d(solidStart.X, solidStart.Y, solidStart.Z + 0.01);
                    points = newList;
                }
                var solid = tr.CreateEntity<Solid3d>();
                // The temporary Polyline3d is built from the possibly adjusted points and erased
                // after all sweeps. The profile is disposed when the using block ends.
                var path = tr.CreateEntity<Polyline3d>();
                foreach (var point in points)
                    path.AppendPoint(point.ToCADPoint());

                var SOB = new SweepOptionsBuilder();
                SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
                SOB.BasePoint = firstPoint;
                solid.CreateSweptSolid(profile.BaseProfileEntity, path, SOB.ToSweepOptions());
                foreach (var innerEntity in profile.InnerEntities) {
                    var innerSolid = tr.CreateEntity<Solid3d>();
                    // Inner entities need the same displacement as the base entity so that their
                    // hollows line up with it along the path.
                    innerEntity.TransformBy(displacement);
                    innerSolid.CreateSweptSolid(innerEntity, path, SOB.ToSweepOptions());
                    solid.BooleanOperation(BooleanOperationType.BoolSubtract, innerSolid);
                    innerSolid.Erase();
                }

                path.Erase();
                return solid;
            }
        }


        /// <summary>
        /// The 2D polyline's vertices are lifted to its Elevation to get 3D points, which give the
        /// first point and the start direction for the profile rotation. The sweep itself runs
        /// along the caller's polyline, which is left in the database.
        /// </summary>
        public static Solid3d CreateSolidAlongPath(TransactionWrapper tr, Polyline path, ComplexSolidProfileManager profileManager) {
            using (var profile = profileManager.GetProfile()) {
                var points = path.GetPoints().Select(x => CADGraphicsConverter.FromCADPoint(x).GetWithHeight(path.Elevation)).ToList();
                // An empty vertex list returns null. A polyline with a single vertex fails at
                // ElementAt(1) below.
                if (!points.Any()) return null;
                var firstPoint = points.First().ToCADPoint();
                var start2d = points.First().GetAs2d();
                var startDirection = start2d.GetVectorTo(points.ElementAt(1).GetAs2d());
                var todo = CADGraphicsConverter.FromCADVector(Autodesk.AutoCAD.Geometry.Vector2d.XAxis);
                var angle = todo.GetAngleDeg(startDirection);
                var newAngle = 90 + angle;
                newAngle = angle > 0 ? 180 : 0;
                var rad = Calculations.DegreesToRadians(newAngle);
                var matrix = Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(rad, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, new Autodesk.AutoCAD.Geometry.Point3d());

                // This is the same rotation that FixProfileRotation computes, built here from the
                // polyline's first segment.
                profile.TransformAll(matrix);

                var displacement = Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(firstPoint.GetAsVector());
                profile.BaseProfileEntity.TransformBy(displacement);
                // apparently there is a bug in autocad when trying to sweep an entity along a vertex that matches with the startpoint
                // because in those cases it checks if there are intersections and there are none so it fails
                // lets fix it
                var solidStart = points.First();
                var solidEnd = points.Last();
                if (solidStart.GetVectorTo(solidEnd).Length < 0.01) {
                    var newList = points.ToList();
                    newList[newList.Count - 1] = new MyUtilities.Geometry.Point3d(solidStart.X, solidStart.Y, solidStart.Z + 0.01);
                    points = newList;
                }
                var solid = tr.CreateEntity<Solid3d>();                
                var SOB = new SweepOptionsBuilder();
                SOB.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
                SOB.BasePoint = firstPoint;
                solid.CreateSweptSolid(profile.BaseProfileEntity, path, SOB.ToSweepOptions());
                foreach (var innerEntity in profile.InnerEntities) {
                    var innerSolid = tr.CreateEntity<Solid3d>();
                    innerEntity.TransformBy(displacement);
                    innerSolid.CreateSweptSolid(innerEntity, path, SOB.ToSweepOptions());
                    solid.BooleanOperation(BooleanOperationType.BoolSubtract, innerSolid);
                    innerSolid.Erase();
                }

                return solid;
            }
        }

        /// <summary>
        /// Performs a union over all solids outputting a single solid and erasing the inner ones
        /// </summary>
        public static Solid3d UnionSolids(TransactionWrapper tw, bool eraseSolids = false, params Solid3d[] solids) {
            // The result starts as a new empty solid, and each input is united into it in turn.
            // For three inputs where the second one fails, the result is the union of the first
            // and third, and the second stays in place coloured violet.
            var solid = tw.CreateEntity<Solid3d>();
            foreach (var innerSolid in solids) {
                // A solid that cannot be united is kept and coloured violet; erase is always true,
                // so every united input is erased whatever eraseSolids says.
                bool erase = true, fakeSolid = false;
                try {
                    solid.BooleanOperation(BooleanOperationType.BoolUnite, innerSolid);
                }
                catch (System.Exception) {
                    fakeSolid = true;
                }
                if (erase && !fakeSolid) innerSolid.Erase();
                if (fakeSolid) innerSolid.Color = Color.FromColor(System.Drawing.Color.Violet);
            }
            return solid;
        }

        /// <summary>
        /// CreateFrustum builds the cone centred on the origin along Z, so its base centre lies at
        /// (0,0,-height/2). Displacing from that point to bottom puts the base centre on bottom.
        /// With height 10 and bottom (5,5,0), the shift is (5,5,5).
        /// </summary>
        public static Solid3d CreateCircularCutCone(TransactionData td, Autodesk.AutoCAD.Geometry.Point3d bottom, double height, double bottomDiameter, double topDiameter) {
            var db = td.Db;
            var solid = td.Tr.CreateEntity<Solid3d>(td.Btr);
            var distanceFromCenter = height / 2;
            // CreateFrustum takes radii, so each diameter is halved. Equal X and Y base radii give
            // a circular base.
            solid.CreateFrustum(height,bottomDiameter/2,bottomDiameter/2,topDiameter/2);
            solid.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(new Autodesk.AutoCAD.Geometry.Point3d(0,0,-distanceFromCenter).GetVectorTo(bottom)));
            return solid;
        }

        /// <summary>
        /// Lofts a solid between two circles at bottom and top. The top centre may be offset
        /// sideways from the bottom one, which gives a slanted cone. Both circles keep the default
        /// Z normal, so they lie in horizontal planes.
        /// </summary>
        public static Solid3d CreateEccentricCutCone(TransactionWrapper tr, Autodesk.AutoCAD.Geometry.Point3d bottom, Autodesk.AutoCAD.Geometry.Point3d top, double bottomDiameter, double topDiameter) {
            var solid = tr.CreateEntity<Solid3d>();
            var circleBot = tr.CreateEntity<Circle>();
            var circleTop = tr.CreateEntity<Circle>();
            circleBot.Center = bottom;
            circleTop.Center = top;
            circleBot.Diameter = bottomDiameter;
            circleTop.Diameter = topDiameter;

            // Passing null for guides and path lets the loft run straight between the two
            // cross-sections in the order given, bottom to top.
            solid.CreateLoftedSolid(new Entity[] { circleBot, circleTop }, null, null, new LoftOptions());
            // The circles come from the wrapper and are used only as loft sections, so they are
            // erased and disposed once the solid exists.
            circleBot.Erase();
            circleTop.Erase();
            circleBot.Dispose();
            circleTop.Dispose();
            return solid;
        }

    }
}
