/*
 * Builds an arc from a radius, a start and end angle and a convex flag. The constructor computes
 * the points once as offsets from the arc's start, and Refresh adds a position to each of them and
 * recomputes the bounding box. Refresh updates the existing list rather than replacing it, and the
 * start point itself is not included.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Profiler.Enums;
using Format066Holder;

namespace Profiler.Construction
{
	/// <summary>
	/// Description of ArcAngleParameters.
	/// </summary>
	public class ArcAngleParameters : IArcParameter
	{
		public Point2D GetStartPoint()
		{
			throw new NotImplementedException();
		}

		public Point2D EndPoint { get{ return this.InterpolatedPoints.Last(); } }
		public List<Point2D> InterpolatedPoints { get; private set; }
		public Point2D MinPoint {get;private set;}
		public Point2D MaxPoint {get;private set;}

		private List<Point2D> relativeInterpolatedPoints;

		public ArcAngleParameters(double radius, Angle startAngle, Angle endAngle, int numberOfPoints, Point2D startPoint, ArcType type)
		{
			this.Radius=radius;
			this.StartAngle=startAngle;
			this.EndAngle=endAngle;
			this.TypeOfArc=type;

			double r = radius;
			double a0 = Angle.ToRadians(startAngle.Degrees - 180);
			double a1 = Angle.ToRadians(endAngle.Degrees - 180) - a0;
			bool c = type==ArcType.CONVEX;

			// Convex arcs take the complementary sweep and step the angle the other way.
			if(c) a1 = 2 * Math.PI - a1;
			double delta_avai = a1/(numberOfPoints+1);

			double ai = a0;
			// The centre is placed so that angle a0 lands on (0, 0), which makes every point an
			// offset from the arc's start.
			double xc = -r * Math.Cos(a0);
			double yc = -r * Math.Sin(a0);

			InterpolatedPoints = new List<Point2D>();
			relativeInterpolatedPoints = new List<Point2D>();
			MinPoint=new Point2D(0d,0d);
			MaxPoint=new Point2D(0d,0d);

			// Each of the numberOfPoints + 1 steps advances the angle before computing, so the
			// last point sits at a0 ± a1, the end. For example, a sweep of π/2 with numberOfPoints
			// 1 gives steps of π/4 and two points.
			for(int i=0; i<numberOfPoints+1; i++)
			{
				if(!c) ai+=delta_avai;
				else ai-=delta_avai;

				double ix = xc + r * Math.Cos(ai);
				double iy = yc + r * Math.Sin(ai);

				Point2D rp=new Point2D(ix,iy);

				InterpolatedPoints.Add(new Point2D(0d,0d));
				relativeInterpolatedPoints.Add(rp);
			}

			this.ArcLenght=r*a1;
			
			Refresh(startPoint);
		}
		
		public void Refresh(Point2D position)
		{	
			for(int i=0; i<this.relativeInterpolatedPoints.Count; i++)
			{
				Point2D rp = this.relativeInterpolatedPoints[i];
				Point2D ip = this.InterpolatedPoints[i];
				
				ip.X = position.X + rp.X;
				ip.Y = position.Y + rp.Y;
				
				// The first point seeds both corners, so positions from an earlier Refresh do not
				// leak into the box.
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

		public Angle StartAngle {get; private set;}
		public Angle EndAngle {get; private set;}
		public Angle ArcAngle {get; private set;}
		public double Radius {get; private set;}
		public double ArcLenght {get; private set;}
		public ArcType TypeOfArc {get; protected set;}
	}
}
