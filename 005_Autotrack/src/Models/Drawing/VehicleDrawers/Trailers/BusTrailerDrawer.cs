using System;
using System.Collections.Generic;
using System.Linq;
using Autotrack.Models;
using loc = Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Geometry;
using MyUtilities.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using MyUtilities.Helpers;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Models.Drawing.VehicleDrawers.Trailers
{
	/// <summary>
	/// Draws an articulated bus trailer together with the flexible tunnel joining it to the front
	/// bus: two side polylines plus a small circle at the trailer's front point.
	/// </summary>
	public class BusTrailerDrawer : Trailer
	{
		private ObjectId leftConnection = ObjectId.Null;
		private ObjectId rightConnection = ObjectId.Null;
		private ObjectId connectionCircle = ObjectId.Null;
		private Vehicle frontBus;

		//number of hinges
		private int numberOfPointsInTunnel = 6;


		//frontBus angle is difference between its Y axis and its length vector pointing to the last left geometry point
		private double frontAngle = 0;

		//frontBus length is length of the above vector
		private double frontLength = 0;

		//trailer angle is difference between rear vehicle Y axis and its length vector pointing to the first left geometry point
		private double trailerAngle = 0;

		//trailer length is length of the above vector
		private double trailerLength = 0;



		/// <summary>
		/// Angles and lengths are computed once here from the vehicle geometries, so RefreshTunnel
		/// only rotates the current directions by them on every redraw.
		/// </summary>
		public BusTrailerDrawer(Vehicle vehicle, Vehicle frontBus) : base(vehicle) 
		{ 
			this.frontBus = frontBus;

			//front bus
			var frontGeometryPoints = frontBus.Geometry.GetPoints(Autotrack.Models.VehicleBuilders.Side.Left);
			// Vector from the front bus rear axle, at (0, -WheelBase), to its last left geometry
			// point.
			var vector = new loc.Point2d(0, -frontBus.Dimensions.WheelBase).GetVectorTo(frontGeometryPoints.Last().ToCADPoint());
			frontAngle = loc.Vector2d.YAxis.FromCADVector().GetAngleDeg(vector.FromCADVector());
			frontAngle = MyUtilities.Helpers.Calculations.DegreesToRadians(frontAngle);
			frontLength = vector.Length;

			//trailer
			var geometryPoints = Vehicle.Geometry.GetPoints(Autotrack.Models.VehicleBuilders.Side.Left);
			// Vector from the trailer origin to its first left geometry point.
			vector = new loc.Point2d(0, 0).GetVectorTo(geometryPoints.First().ToCADPoint());
			trailerAngle = loc.Vector2d.YAxis.FromCADVector().GetAngleDeg(vector.FromCADVector());
			trailerAngle = MyUtilities.Helpers.Calculations.DegreesToRadians(trailerAngle);
			trailerLength = vector.Length;
		}

		/// <summary>
		/// Returns the sideways offset of the inner zigzag point for a given step along the outer
		/// line, using a hinge radius of at least 0.35. Example: a step of 0.4 gives an offset of
		/// sqrt(0.35² - 0.2²) ≈ 0.287; a step of 0.7 or more gives 0.
		/// </summary>
		private double getInnerOffset(double outerPointStep)
		{
			var outerOffset = outerPointStep / 2;

			double outerRadiusOfRotation = 0.35;
			// Clamping the radius to at least half the step keeps the square root argument from
			// going negative.
			if (outerRadiusOfRotation <= outerOffset) outerRadiusOfRotation = outerOffset;

			//calculate distance between 2 inner points
			return Math.Sqrt(outerRadiusOfRotation * outerRadiusOfRotation - (outerOffset * outerOffset));
		}

		/// <summary>
		/// Creates the chassis, both tunnel polylines and the connection circle on the vehicle
		/// layer; Draw calls it only while connectionCircle is still null.
		/// </summary>
		private void Initialize(TransactionWrapper tw)
		{
			var layer = getSettings().Layers.Vehicle;

			InitializeChasis(tw);

			leftConnection = tw.CreateEntity<Polyline>(layer).Id;
			rightConnection = tw.CreateEntity<Polyline>(layer).Id;

			var circle = tw.CreateEntity<Circle>(layer);
			circle.Center = Vehicle.Position.FrontPoint.ToCADPoint().GetAs3d();
			circle.Radius = 0.05;

			connectionCircle = circle.Id;
		}

		/// <summary>
		/// Number of hinge points across the tunnel, with a gap of at most 0.35 between them.
		/// FrontLength is expected to be negative, so for FrontLength = -1 the length is 2 and the
		/// result is ceil(2 / 0.35) = 6. The result is never below 2, which keeps the later
		/// divisions by (numberOfPoints - 1) nonzero.
		/// </summary>
		private int getNumberOfTunnelPoints()
		{
			//vector from 2. to last point should appear to be a straight line, so set an maximum distance between them (0.35m) 
			//so the bus can rotate it to smaller radius

			double distance = 0.35;

			//distance from second front point to frontmost point of rear trailer
			var length = -Vehicle.Dimensions.FrontLength * 2;

			// Ceiling keeps every gap at 0.35 or less.
			int result = (int)Math.Ceiling(length / distance);
			if (result <= 1) result = 2;

			return result;
		}

		/// <summary>
		/// Rebuilds both tunnel side polylines from the current positions of the front bus and the
		/// trailer, using either a straight zigzag or an arc around the intersection of the two end
		/// edges.
		/// </summary>
		private void RefreshTunnel(TransactionWrapper tw)
		{
			//vector -> from rear wheels to kingpin if direction can be followed / from position.kingpinpoint to left rear wheel if direction cannot be followed
			var frontLengthVector = frontBus.Position.Direction.ToCADVector();
			var rearLengthVector = Vehicle.Position.Direction.ToCADVector();

			//travelled distance is along that vector:
			var frontLeftDirection = frontLengthVector.RotateBy(frontAngle).GetNormal() * frontLength;
			var frontRightDirection = frontLengthVector.RotateBy(-frontAngle).GetNormal() * frontLength;
			var rearLeftDirection = rearLengthVector.RotateBy(trailerAngle).GetNormal() * trailerLength;
			var rearRightDirection = rearLengthVector.RotateBy(-trailerAngle).GetNormal() * trailerLength;

			var frontLeftPoint = frontBus.Position.RearPoint.ToCADPoint().Add(frontLeftDirection);
			var frontRightPoint = frontBus.Position.RearPoint.ToCADPoint().Add(frontRightDirection);
			var rearLeftPoint = Vehicle.Position.FrontPoint.ToCADPoint().Add(rearLeftDirection);
			var rearRightPoint = Vehicle.Position.FrontPoint.ToCADPoint().Add(rearRightDirection);

			//i need to select appropriate vectors for angle calculation of connecting section in between point 1 and leftside of rear
			//point 1 is never known
			//in order to find it, the rightmost lines have to be extended until they intersect
			var leftVector = frontLeftPoint.GetVectorTo(frontRightPoint);
			var rightVector = rearLeftPoint.GetVectorTo(rearRightPoint);
			// This value is overwritten below before it is used.
			double angle = Vehicle.Position.Direction.GetAngleDeg(frontBus.Position.Direction);

			//and extract calculation parameters from them
			int numberOfPoints = getNumberOfTunnelPoints();

			// Angle between the front bus rear edge and the trailer front edge; a near-zero value
			// means the edges are parallel and Line2d would have no single intersection.
			angle = leftVector.FromCADVector().GetAngleDeg(rightVector.FromCADVector());


			//two lists of points that need to be generated
			var left = new List<loc.Point2d>();
			var right = new List<loc.Point2d>();

			//if lines are heading along same exact trailerAngle, this means that driver perfectly followed caravan and did not turn even one bit.
			//this is a special scenario - instead of generating last point with an intersection, 
			//I will just take its previous difference and slightly reduce it to appear like there is a curve
			if (Math.Abs(angle) < 0.0001)
			{
				//points need to be generated in a correct direction:
				var point = frontLeftPoint.GetVectorTo(rearLeftPoint);
				var normalDirection = point.GetNormal();
				var frontDistance = point.Length;
				// numberOfPoints - 1 gaps between the front and rear points.
				var frontStep = frontDistance / (numberOfPoints - 1);
				point = point.GetNormal() * frontStep;
				var innerOffset = getInnerOffset(frontStep);

				//left line start with first and second point

				var p = frontLeftPoint;
				// The inner point sits halfway along the first step and is pushed toward the other
				// side by innerOffset, which gives the folded look.
				var p1 = frontLeftPoint.Add(frontLeftPoint.GetVectorTo(frontRightPoint).GetNormal() * innerOffset)
					.Add(normalDirection * frontStep / 2);

				left.Add(p);
				left.Add(p1);

				//choose previous vector because we did not generate the outermost point - which was already calculated in previous step
				for (int i = 0; i <= numberOfPoints - 3; i++)
				{
					p = p.Add(point);
					left.Add(p);
					p1 = p1.Add(point);
					left.Add(p1);
				}

				//finally add rear left point
				left.Add(rearLeftPoint);

				//right line start with first and second point
				p = frontRightPoint;
				p1 = frontRightPoint.Add(frontRightPoint.GetVectorTo(frontLeftPoint).GetNormal() * innerOffset)
					.Add(normalDirection * frontStep / 2);

				right.Add(p);
				right.Add(p1);

				//choose previous vector because we did not generate the outermost point - which was already calculated in previous step
				for (int i = 0; i <= numberOfPoints - 3; i++)
				{
					p = p.Add(point);
					right.Add(p);
					p1 = p1.Add(point);
					right.Add(p1);
				}

				//finally add rear right point
				right.Add(rearRightPoint);
			}
			else
			{
				//find intersection point of 2 lines
				loc.Point2d intersectionPoint;
				using (loc.Line2d line1 = new loc.Line2d(frontLeftPoint, frontRightPoint))
				using (loc.Line2d line2 = new loc.Line2d(rearLeftPoint, rearRightPoint))
				{
					var points = line1.IntersectWith(line2);
					// Any case other than a single crossing throws, which aborts the redraw.
					if (points.Length != 1) throw new InvalidOperationException("Lines must have exactly 1 intersection point!");
					intersectionPoint = points[0];
				}

				//create vectors pointing toward rear left and right points
				var outerVector = intersectionPoint.GetVectorTo(rearLeftPoint);
				var innerVector = intersectionPoint.GetVectorTo(frontLeftPoint);
				var innerVector2 = intersectionPoint.GetVectorTo(rearRightPoint);
				var outerVector2 = intersectionPoint.GetVectorTo(frontRightPoint);

				//check what is the number of points

				//trust me on this :D
				double angleBetweenPointsInDeg = innerVector.FromCADVector().GetAngleDeg(outerVector.FromCADVector());
				// Each hinge spans one angular step, split into two halves of angleBetweenPoints /
				// 2 between the outer point and the inner point.
				double angleBetweenPoints = MyUtilities.Helpers.Calculations.DegreesToRadians(angleBetweenPointsInDeg) / (numberOfPoints - 1);
				// Arc length = radius × angle in radians; pointGap is the spacing of outer points
				// along that arc.
				double distance = outerVector.Length * Math.PI * angleBetweenPointsInDeg / 180;
				double distance2 = innerVector2.Length * Math.PI * angleBetweenPointsInDeg / 180;
				double pointGap = distance / (numberOfPoints - 1);
				double pointGap2 = distance2 / (numberOfPoints - 1);

				double innerDistance = getInnerOffset(pointGap);
				double innerDistance2 = getInnerOffset(pointGap2);

				var innerLength = outerVector.Length;
				var innerLength2 = innerVector2.Length;

				//here base rotation angle
				//also, two pairs of distances need to be generated - wheel and bus radius. Outer always belong to bus.

				double outerRadius, outerRadius2;
				// The longer side bends inward and the shorter side bends outward, so the two
				// sides fold toward each other.
				if (innerLength > innerLength2)
				{
					outerRadius = innerLength - innerDistance;
					outerRadius2 = innerLength2 + innerDistance2;
				}
				else
				{
					outerRadius = innerLength + innerDistance;
					outerRadius2 = innerLength2 - innerDistance2;
				}

				var baseVector = innerVector.GetNormal();

				// Every pass adds one outer point at the base radius and one inner point half a
				// step further on, for each side.
				for (int i = 0; i < numberOfPoints - 1; i++)
				{
					var outerPoint = intersectionPoint.Add(baseVector * innerLength);
					left.Add(outerPoint);

					var outerPoint2 = intersectionPoint.Add(baseVector * innerLength2);
					right.Add(outerPoint2);

					baseVector = baseVector.RotateBy(angleBetweenPoints / 2);
					var point = intersectionPoint.Add(baseVector * outerRadius);
					left.Add(point);

					point = intersectionPoint.Add(baseVector * outerRadius2);
					right.Add(point);

					// Rotation always follows innerVector's direction, so the sweep runs from the
					// front points toward the rear points.
					baseVector = baseVector.RotateBy(angleBetweenPoints / 2);
				}

				//firstly save areas in between vehicles - never expecting for bus length to be negative; can go very long in negative direction though
				left.Add(rearLeftPoint);
				right.Add(rearRightPoint);
			}

			//save as polylines
			var first = tw.GetObjectWrite<Polyline>(leftConnection)!;
			// Replacing all points lets the vertex count change between redraws.
			first.ReplacePoints(left);
			first.DowngradeOpen();

			var second = tw.GetObjectWrite<Polyline>(rightConnection)!;
			second.ReplacePoints(right);
			second.DowngradeOpen();
		}

		/// <summary>
		/// The order matters: initialization must run before the chassis is aligned and the tunnel
		/// is refreshed, because those use the created object ids.
		/// </summary>
		public override void Draw(TransactionWrapper tw)
		{
			DrawWheels(tw);

			//if there is no circle, it means that drawing is called for the first time and that initialization must be made
			if (connectionCircle.IsNull) Initialize(tw);

			drawOrUpdateAttach(tw);
			AlignToNewPosition(tw, chasisId);

			RefreshTunnel(tw);

			//update circle

			var circle = tw.GetObjectWrite<Circle>(connectionCircle);
			circle.Center = Vehicle.Position.FrontPoint.ToCADPoint().GetAs3d();
		}

		public override IEnumerable<ObjectId> GetObjectIds()
		{
			// Null ids are filtered out, so the list stays valid before the first Draw or after
			// Delete.
			var result = base.GetObjectIds().Concat(new ObjectId[] { leftConnection, rightConnection, connectionCircle })
				.Where(x => !x.IsNull);

            return result.ToList();
		}

		public override void Delete(Document document)
		{
			document.Erase(new ObjectId[] {leftConnection, rightConnection, connectionCircle});

			// Resetting the ids makes the next Draw initialize the objects again.
			leftConnection = rightConnection = connectionCircle = ObjectId.Null;

			base.Delete(document);
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
