/*
 * Builds an arc from a chord length and a depth (sagitta). The constructor finds the radius and
 * the sweep and computes the points as offsets from the chord's start. Refresh adds a position to
 * each point and recomputes the bounding box. The points stay at (0, 0) until Refresh is first
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Profiler.Enums;
using Format066Holder;

namespace Profiler.Construction
{
	/// <summary>
	/// Description of ArcDepthParameters.
	/// </summary>
	public class ArcDepthParameters : IArcParameter
	{
		public double Lenght { get; private set; }
		public double Depth { get; private set; }

		public Point2D MinPoint { get; private set; }
		public Point2D MaxPoint { get; private set; }

		public ArcDepthParameters(double lenght, double depth, double numberOfPoints)
		{
			Depth = depth;
			Lenght = lenght;

			double f = depth;
			double e = lenght / 2d;

			double r = 0;
			double a1 = 0;
			double a0 = 0;

			double x0 = 0;
			double y0 = 0;

			// This is the sagitta relation r = (f² + e²) / 2f. For example, length 2 and depth 1
			// give e = 1, r = 1 and a1 = 0, so the sweep is π.
			r = (f * f + e * e) / (2 * f);
			Radius = r;
			// Half of the angle left outside the arc's sweep (negative when the arc is larger than a
			// semicircle); the sweep is pi minus twice this.
			// Depth 0 gives an infinite radius.
			a1 = f > e ? -Math.Acos(e / r) : Math.Acos(e / r);
			a0 = e;
			y0 = (r) * Math.Sin(a1);
			double a = Math.PI - 2 * a1;
			double deltaAvai = a / (numberOfPoints + 1d);
			// Starting at π + a1 would give offset (0, 0), so the first stored point is one step
			// in. The walk ends at 2π - a1, offset (2e, 0), and the arc's lowest point lies at y =
			// -f.
			double ai = a1 + deltaAvai;
			ai += Math.PI;

			relativeInterpolatedPoints = new List<Point2D>();
			InterpolatedPoints = new List<Point2D>();
			MinPoint = new Point2D(0, 0);
			MaxPoint = new Point2D(0, 0);

			// With the example above and numberOfPoints 1, steps of π/2 give the points (1, -1)
			// and then (2, 0).
			for (int i = 0; i < numberOfPoints + 1d; i++)
			{
				double ix = r * Math.Cos(ai);
				double iy = r * Math.Sin(ai);
				ai += deltaAvai;

				relativeInterpolatedPoints.Add(new Point2D(a0 + ix, y0 + iy));
				InterpolatedPoints.Add(new Point2D(0, 0));
			}

			ArcLenght = r * a;
		}

		public void Refresh(Point2D position)
		{
			for(int i = 0; i < relativeInterpolatedPoints.Count; i++)
			{
				Point2D rp = relativeInterpolatedPoints[i];
				Point2D ip = this.InterpolatedPoints[i];

				ip.X = position.X + rp.X;
				ip.Y = position.Y + rp.Y;

				// The first point seeds both corners of the box.
				if(i == 0)
				{
					this.MinPoint.X = this.MaxPoint.X = ip.X;
					this.MinPoint.Y = this.MaxPoint.Y = ip.Y;
				}
				else
				{
					//X
					if(this.MinPoint.X > ip.X) this.MinPoint.X = ip.X;
					else if(this.MaxPoint.X < ip.X) this.MaxPoint.X = ip.X;

					//Y
					if(this.MinPoint.Y > ip.Y) this.MinPoint.Y = ip.Y;
					else if(this.MaxPoint.Y < ip.Y) this.MaxPoint.Y = ip.Y;
				}
			}
		}

		public virtual Point2D GetStartPoint()
		{
			throw new NotImplementedException();
		}

		public Point2D EndPoint { get { return InterpolatedPoints.Last(); } }
		public List<Point2D> InterpolatedPoints { get; private set; }
		private List<Point2D> relativeInterpolatedPoints;
		public double Radius { get; private set; }
		public Angle ArcAngle { get; private set; }
		public double ArcLenght { get; private set; }
		public ArcType TypeOfArc { get; private set; }
	}
}
