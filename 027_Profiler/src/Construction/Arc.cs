/*
 * Models one arc hanging off a named start point of its entry: an IArcParameter, angle- or
 * depth-based, holds the shape as offsets, and Refresh places those offsets at the start point's
 * current position and caches the end point, the points and the length. Drawing, labels, bounds
 * and GetPoints read only that cache, so Refresh must run after the start point or the parameter
 * changes; the constructor and EditArc call it themselves.
 */
using System;
using System.Collections.Generic;

using Format066Holder;
using Profiler.Drawing;
using Profiler.Settings;
using Profiler.Enums;

namespace Profiler.Construction
{	
	public class Arc : ConstructionObjectSimple, IArcData, IActionData
	{	
		public Arc(ArcData data, Entry entry, ID id)
		{
			myEntry = entry;

			name = data.Name;
			startPoint = data.FromPoint;
			prefix = data.Prefix;
			side = data.Side;
			numberOfPoints = data.NumberOfPoints;
			ArcParameter = data.Parameter;
			
			draw = label = true;

			myId = id;
			
			// Called last because a depth-based parameter leaves every point at (0, 0) until it is
			// placed at the start point.
			Refresh();
		}
		
		/// <summary>
		/// These bounds cover the interpolated points as of the last Refresh; the start point is
		/// not among them.
		/// </summary>
		internal double MinX
		{
			get {return ArcParameter.MinPoint.X;}
		}
		
		internal double MinY
		{
			get {return ArcParameter.MinPoint.Y;}
		}
		
		internal double MaxX
		{
			get {return ArcParameter.MaxPoint.X;}
		}
		
		internal double MaxY
		{
			get {return ArcParameter.MaxPoint.Y;}
		}
		
		/// <summary>
		/// Name, side and start point stay the same, and Refresh places the new shape at the start
		/// point.
		/// </summary>
		public void EditArc(ArcData data)
		{
			numberOfPoints = data.NumberOfPoints;
			ArcParameter = data.Parameter;
		
			Refresh();
		}
		
		int numberOfPoints;
		public List<Point2D> InterpolatedPoints { get; private set; }
		public IArcParameter ArcParameter {get; private set;}
		public virtual Point2D ArcPoint { get; private set; }
		#region construction object overrides
		public override void Refresh()
		{
			ArcParameter.Refresh(myEntry.GetPoint(startPoint, side).Position);
			ArcPoint = this.ArcParameter.EndPoint;
			InterpolatedPoints = ArcParameter.InterpolatedPoints;
			ObjectLenght = ArcParameter.ArcLenght;
		}
		#endregion
		
		public string Name { get{ return name;} }
		public string Prefix { get{ return prefix;} }
		public int NumberOfPoints { get{ return numberOfPoints;}}
		public DisplaySide Side {get {return side;} }
		public string StartPoint {get {return startPoint;}}
		public bool Drawed {get {return draw;}}
		public bool Label {get {return label;}}
		public double Lenght { get{ return ObjectLenght;} }
		
		/// <summary>
		/// Angle-based arcs give radius, start and end angle in degrees, and 1 for convex or -1
		/// otherwise; depth-based arcs give chord length and depth; any other parameter type
		/// throws.
		/// </summary>
		public double[] Parameters
		{
			get 
			{
				double[] res = null;
				
				ArcAngleParameters a = this.ArcParameter as ArcAngleParameters;
				ArcDepthParameters b = this.ArcParameter as ArcDepthParameters;
				
				if(a != null) 
				{
					res = new double[4];
					res[0] = a.Radius;
					res[1] = a.StartAngle.Degrees;
					res[2] = a.EndAngle.Degrees;
					res[3] = a.TypeOfArc == ArcType.CONVEX ? 1 : -1;
				} 
				else if(b != null) 
				{
					res = new double[2];
					res[0] = b.Lenght;
					res[1] = b.Depth;
				}
				else
				{
					throw new Exception();
				}
				
				return res;
			}
		}
		
		public override double GetLenght() 
		{
			return ObjectLenght;
		}
		
		public ID MyId
		{
			get {return myId;}
		}

		public override void Draw(IDrawer drawer)
		{
			if(draw) Draw(drawer, AppSettings.Arc);
		}

		public override void DrawLabel(IDrawer drawer)
		{
			if(!label) return;
			
			double x = 0d;
			double y = 0d;
			
			List<Point2D> points = GetPoints();
			// n counts the start point plus the interpolated points: with 4 interpolated points n
			// is 5 and m is 1, so InterpolatedPoints[1], which is points[2] and the middle point,
			// is used; with 3 interpolated points n is 4 and m is 1, and the label sits halfway
			// between points[1] and points[2].
			int n = (InterpolatedPoints.Count + 1);
			int m = n / 2 - 1;
			
			bool even = false;
			
			if(n % 2 == 0) even = true;
			
			if(!even)
			{
				Point2D p = InterpolatedPoints[m];
				
				x = p.X;
				y = p.Y;
			}
			else
			{
				Point2D p1 = points[m];
				Point2D p2 = points[m + 1];
				
				x = (p1.X + p2.X) / 2;
				y = (p1.Y + p2.Y) / 2;
			}
			
			drawer.DrawString(x, y, this.name, AppSettings.Arc, side);
		}
		
		public void Draw(IDrawer drawer, IStyle style)
		{
			// Lines run from the start point through each interpolated point in order.
			Point2D p1 = myEntry.GetPoint(startPoint, side).Position;
			
			foreach(Point2D p2 in InterpolatedPoints)
			{
				drawer.DrawLine(p1.X, p1.Y, p2.X, p2.Y, style, side);
				
				p1 = p2;
			}
		}
		
		public override List<Point2D> GetPoints()
		{
			List<Point2D> res = new List<Point2D>(InterpolatedPoints.Count + 1)
			{
				myEntry.GetPoint(startPoint, side).Position
			};
			
			res.AddRange(InterpolatedPoints);
			
			return res;
		}
		
		internal void SetDrawAndLabel(bool draw, bool label)
		{
			this.draw = draw;
			this.label = label;
		}
		
		internal void Delete()
		{
			myEntry.RemoveObjectFromPolylines(MyId);
			myEntry.RemoveArc(MyId);
		}
	}
}
