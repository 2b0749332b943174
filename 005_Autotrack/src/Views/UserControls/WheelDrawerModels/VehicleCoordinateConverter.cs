/*
 * Maps points and vectors between vehicle coordinates and canvas pixels using one uniform scale, a
 * translation and a flipped y-axis, so larger vehicle y appears higher on the canvas.
 */
using MyUtilities.Geometry;

namespace Autotrack.Views.UserControls.WheelDrawerModels
{
	public class VehicleCoordinateConverter
	{
		public double Scale { get; private set; }
		public Vector2d Offset { get; private set; }


		// Initialize with the canvas size, the vehicle dimensions and a point on the canvas relative to the vehicle coordinate system
		public VehicleCoordinateConverter(double canvasWidth, double canvasHeight, double vehicleWidth, double vehicleHeight, Point2d vehicleTop)
		{
			var scaleWidth = canvasWidth / vehicleWidth;
			var scaleHeight = canvasHeight / vehicleHeight;
			// Takes the smaller fit so the whole vehicle stays on the canvas. For a 200x400 canvas
			// and a 2x10 vehicle, width gives 100, but 100*10 exceeds 400, so the scale becomes
			// 40.
			if(scaleWidth * vehicleHeight > canvasHeight) scaleWidth = scaleHeight;
			Scale = scaleWidth;

			var v = vehicleTop.GetAsVector();
			v = v.Multiply(Scale);
			var a = v.GetAsPoint();
			var b = new Point2d(canvasWidth / 2, 0);
			// Pins the scaled vehicleTop to the top centre of the canvas. With vehicleTop (0, 2)
			// and scale 40, the vehicle point (0, 0) ends up at display y 80.
			Offset = a.GetVectorTo(b);
		}

		public Vector2d ConvertToDisplay(Vector2d vector)
		{
			return vector.Multiply(Scale);
		}
		public Vector2d ConvertToVehicle(Vector2d vector) => vector.Multiply(1 / Scale);
		public Point2d ConvertToDisplay(Point2d point)
		{
			var b = point.GetAsVector();
			b = b.Multiply(Scale);
			var c = b.GetAsPoint();

			// Offset
			c = c.Add(Offset);

			// Mirror y-axis
			c = new Point2d(c.X, -c.Y);

			return c;
		}
		public Point2d ConvertToVehicle(Point2d point)
		{

			// Mirror y-axis
			point = new Point2d(point.X, -point.Y);


            var neg = this.Offset;
			neg = neg.Negate();

            var cancel = point.Add(neg);
			var cancel2 = cancel.GetAsVector();
			cancel2 = cancel2.Multiply(1 / Scale);
			return cancel2.GetAsPoint();
		}
	}
}
