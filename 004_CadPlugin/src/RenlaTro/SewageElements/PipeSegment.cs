/*
 * Represents one stretch of pipe between two 3d points: a straight line, or a plan arc when Bulge
 * is non-zero. Setting Start, End or Bulge recomputes the cached 2d and 3d length and the slope,
 * so these follow the geometry. Arc work (length, stations, closest point, bulge through a point)
 * is delegated to an IPipeCalculatorHelper resolved from DI on each call. Height along the segment
 * comes from PipeHelper.InterpolateHeight by 2d station.
 */
using CadPlugin.RenlaTro.Networks;
using CadPlugin.SewageHelpers;
using KSopt.Exceptions;
using MyUtilities.Geometry;
using System;
using System.Linq;

namespace CadPlugin.RenlaTro.SewageElements
{
    public class PipeSegment
    {
        /// <summary>
        /// Each assignment recomputes lengths, so Translate, which sets Start and then End,
        /// computes them twice.
        /// </summary>
        public virtual Point3d Start
        {
            get => _Start;
            set
            {
                _Start = value;
                UpdateLength();
            }
        }
        public virtual Point3d End
        {
            get => _End;
            set
            {
                _End = value;
                UpdateLength();
            }
        }
        public double Slope { get; private set; }
        /// <summary>
        /// Set only by the Bulge setter and the copy constructor.
        /// </summary>
        public bool IsArc { get; private set; }

        public double Length2d { get; private set; }
        public double Length3d { get; private set; }

        #region Fields

        private Point3d _Start;
        private Point3d _End;

        // "Bulges are a numeric way of expressing an arc within a pline. They are the tangent of 1/4 the included angle of an arc."
        // 0 bulge = line. Every other value makes this pipe segment a circle arc.
        //Changing this value requires UpdateLength()
        public virtual double Bulge
        {
            get
            {
                return _Bulge;
            }
            set
            {
                _Bulge = value;
                // IsArc must be set before UpdateLength, because UpdateLength branches on it.
                IsArc = !DoubleHelper.AreEqual(_Bulge, 0, 0.001);
                UpdateLength();
            }
        }
        #endregion
        private double _Bulge = 0;
        #region Constructors

        public PipeSegment()
        {
        }

        public PipeSegment(PipeSegment ps)
        {
            // Fields are written directly, bypassing the setters, and then one UpdateLength runs
            // after IsArc is known.
            _Start = ps._Start;
            _End = ps._End;
            _Bulge = ps._Bulge;
            IsArc = !_Bulge.AreEqual(0, 0.0001);
            UpdateLength();
        }

        #endregion Constructors


        #region Public methods
        /// <summary>
        /// Used as the through point when refitting an arc after its endpoints move.
        /// </summary>
        public Point3d GetMiddlePoint()
        {
            return GetPointAtDistance2d(Length2d / 2);
        }

        /// <summary>
        /// works as a zed two-times interpolation: of x,y and of z.
        /// z needs to be interpolated because it can have different values at start and end of pipe.
        /// </summary>
        /// <param name="distance2d">distance from the start of the pipe in case the pipe was flat.</param>
        /// <returns></returns>
        public Point3d GetPointAtDistance2d(double distance2d)
        {
            // Only stations past Length2d are rejected; negative stations are not checked.
            bool isOutside = Length2d < distance2d;
            if (isOutside)
                throw new PathException("Distance is too big")
                    .AddData(new StringPair("Hint", "2d and 3d length of the pipe are different."));
            Point3d retVal;
            if (IsArc)
            {
                var calcHelper = DI.Get<IPipeCalculatorHelper>();
                var p = calcHelper.GetPointAtDistance2d(Start.GetAs2d(), End.GetAs2d(), Bulge, distance2d);
                var h = PipeHelper.InterpolateHeight(Start.Z, End.Z, Length2d, distance2d);
                retVal = p.GetWithHeight(h);
            }
            else
            {
                var vector = Start.GetVectorTo(End);
                // Start and End coincide within 0.0001, so the default point is returned instead
                // of scaling a zero direction.
                if (vector.Length < 0.0001)
                {
                    retVal = new Point3d();
                    return retVal;
                }
                double h = PipeHelper.InterpolateHeight(Start.Z, End.Z, Length2d, distance2d);
                // The plan direction is scaled to the station, then the interpolated height is
                // added from z = 0. Example: from (0,0,·) to (3,4,·) the direction is (0.6,0.8),
                // so station 2.5 gives x 1.5, y 2.
                var sp = Start.GetOnZ(0);
                var v2d = new Vector3d(vector.X, vector.Y, 0);
                v2d = v2d.GetUnitVector();
                v2d = v2d.Multiply(distance2d);
                var p = sp.Add(v2d.GetWithZ(h));
                retVal = p;
            }
            return retVal;
        }

        public double GetDistance2dAtPoint(Point2d p)
        {
            try
            {
                var ret = DI.Get<IPipeCalculatorHelper>().GetDistance2dAtPoint(
                    Start.GetAs2d(), End.GetAs2d(), Bulge, p);
                return ret;
            }
            catch (Exception)
            {
                // Any failure in the helper becomes -1, which Pipe reads as "not on this segment".
                return -1;
            }
        }

        /// <summary>
        /// Returns point at pipe segment which is the closest to 'point'.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public Point2d GetClosestPoint(Point2d point)
        {
            var ret = DI.Get<IPipeCalculatorHelper>().GetClosestPoint(
                Start.GetAs2d(), End.GetAs2d(), Bulge, point);
            return ret;
        }
        public double GetDistance2dAtClosestPoint(Point2d pt)
        {
            var ret = DI.Get<IPipeCalculatorHelper>().GetDistance2dAtClosestPoint(
                Start.GetAs2d(), End.GetAs2d(), Bulge, pt);
            return ret;
        }

        public Point3d GetPointAtDistance3d(double distance3d)
        {
            // Converts in proportion. Example: Length3d 10, Length2d 8 and distance3d 5 give a 2d
            // station of 4.
            var distance2d = Length2d * distance3d / Length3d;
            return GetPointAtDistance2d(distance2d);
        }

        public void SetArcPoint(Point3d p)
        {
            var calcHelper = DI.Get<IPipeCalculatorHelper>();
            // The bulge is fitted through Start, p and End in plan, so p's height is ignored. The
            // Bulge setter then refreshes IsArc and the lengths.
            var bulge = calcHelper.GetBulge(Start.GetAs2d(), p.GetAs2d(), End.GetAs2d());
            Bulge = bulge;
        }
        #endregion Public methods

        public void Translate(Vector3d offset)
        {
            Start = Start.Add(offset);
            End = End.Add(offset);
        }

        public void ChangeSlope(double slope)
        {
            // Start stays fixed; only End's Z changes, and the setter recomputes the slope.
            var endZ = PipeHelper.GetEndZ(Start, End, slope);
            End = new Point3d(End.X, End.Y, endZ);
        }

        #region Private functions

        private void UpdateLength()
        {
            if (IsArc)
            {
                var l = DI.Get<IPipeCalculatorHelper>().CalculateLength(this);
                Length2d = l.Length2d;
                Length3d = l.Length3d;
                // For an arc, the slope is measured over the plan arc length rather than the
                // chord. A point Length2d away in x with the same height change stands in for the
                // end.
                var p = Start.Add(new Vector3d(Length2d, 0, End.Z - Start.Z));
                Slope = PipeSlope.CreateFromPoints(Start, p).SlopePercent;
            }
            else
            {
                var v = Start.GetVectorTo(End);
                Length2d = v.GetAs2d().Length;
                Length3d = v.Length;
                Slope = PipeSlope.CreateFromPoints(Start, End).SlopePercent;
            }
        }

        /// <summary>
        /// Start and End are compared exactly; Slope, Length3d and Bulge within 0.0001. Length2d is
        /// not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PipeSegment))
                return false;
            if (obj == null)
                return false;
            // A reference comparison, because obj is typed as object.
            if (this == obj)
                return true;
            var otherP = (PipeSegment)obj;
            var thisP = this;

            if (thisP._Start != otherP._Start)
                return false;
            if (thisP._End != otherP._End)
                return false;
            if (!thisP.Slope.AreEqual(otherP.Slope, 0.0001))
                return false;
            if (!thisP.Length3d.AreEqual(otherP.Length3d, 0.0001))
                return false;
            if (!thisP.Bulge.AreEqual(otherP.Bulge, 0.0001))
                return false;
            return true;
        }

        public static bool operator ==(PipeSegment p1, PipeSegment p2)
        {
            // A null left side is equal only to another null.
            if (((object)p1) == null)
                return ((object)p1) == ((object)p2);
            return p1.Equals(p2);
        }

        public static bool operator !=(PipeSegment p1, PipeSegment p2)
        {
            return !(p1 == p2);
        }
        #endregion
    }
}
