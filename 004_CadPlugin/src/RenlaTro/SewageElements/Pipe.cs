/*
 * Models a sewer pipe as an ordered chain of segments, each a straight line or a plan arc, and
 * answers geometric queries by 2d station, the distance measured along the plan view from the pipe
 * start. Station lookups walk the segments in order, adding up each segment's 2d length until the
 * station falls inside one, then hand the remaining distance to that segment. Every method that
 * edits the segment list ends by calling SegmentsChanged, which re-sums the cached Length2d and
 * Length3d used to bound station queries. The joints between consecutive segments are the LHP
 * points, which can be inserted, moved and deleted.
 */
using BrameFen;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.Sewage.Pipe3dProfiles;
using CadPlugin.SewageHelpers;
using Isybau2015.Isybau2015.ReferenceTableEnums;
using KSopt.Exceptions;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.SewageElements
{
    public class Pipe : SewageElement
    {
        #region Fields
        /// <summary>
        /// Ordered from pipe start to end. RemovePipeSegment and the LHP methods keep the End of
        /// one segment equal to the Start of the next; the plain insert methods add segments as
        /// given.
        /// </summary>
        private List<PipeSegment> _Segments = new List<PipeSegment>();

        #endregion Fields


        #region Properties

        /// <summary>
        /// Stored in Parameters rather than in a field, so code reading Parameters sees the same
        /// value.
        /// </summary>
        public virtual double Diameter
        {
            get => Parameters.Diameter;
            set { Parameters.Diameter = value; }
        }

        /// <summary>
        /// For example, a Diameter of 0.3 gives a Radius of 0.15.
        /// </summary>
        public double Radius => Diameter / 2d;


        public PipeProfile Profile
        {
            get => Parameters.Profile;
            set => Parameters.Profile = value;
        }


        /// <summary>
        /// Cached sums that are refreshed only in SegmentsChanged. A segment edited directly
        /// through Segments does not refresh them until a Pipe method that calls SegmentsChanged
        /// runs.
        /// </summary>
        public virtual double Length2d { get; private set; }
        public double Length3d { get; private set; }


        /// <summary>
        /// With no segments, Start and End return default(Point3d) instead of throwing.
        /// </summary>
        public Point3d Start => _Segments.FirstOrDefault()?.Start ?? default(Point3d);
        public Point3d End => _Segments.LastOrDefault()?.End ?? default(Point3d);

        public double MinSlope { get; set; }

        /// <summary>
        /// Drainage type (Schmutz-, Regen-, Mischwasser...); the layouts colour a pipe by it.
        /// </summary>
        public SewageUtilities.PipeWaterType Entwaesserungsart { get; set; }

        /// <summary>
        /// Exposes the live segment instances, so changing one of them changes this pipe's
        /// geometry.
        /// </summary>
        public IEnumerable<PipeSegment> Segments => _Segments;

        /// <summary>
        /// The initial Diameter and Height both come from KsoptDefaults.Current when the pipe is
        /// constructed.
        /// </summary>
        public PipeParameters Parameters { get; } = new PipeParameters(1)
        {
            Diameter = KsoptDefaults.Current.PipeDiameter,
            Height = KsoptDefaults.Current.PipeDiameter,
        };

        #endregion Properties

        /// <summary>
        /// A null name leaves Name unset.
        /// </summary>
        public Pipe(string name = null)
        {
            if (name != null)
                Name = name;
        }

        /// <summary>
        /// The base copy takes Name, Material, Id and Status. Segments are copied through
        /// PipeSegment's copy constructor, so moving the copy's points leaves the original alone.
        /// Diameter is written into this pipe's own Parameters.
        /// </summary>
        public Pipe(Pipe p) : base(p)
        {
            Diameter = p.Diameter;
            MinSlope = p.MinSlope;
            Entwaesserungsart = p.Entwaesserungsart;
            foreach (var s in p.Segments)
                AddPipeSegment(new PipeSegment(s));
        }

        public PipeSegment GetSegmentAtDistance2d(double distance)
        {
            return getSegmentAtDistance(distance, Length2d, x => x.Length2d);
        }

        /// <summary>
        /// Same walk as the 2d lookup, but it measures each segment by Length3d and bounds the
        /// search by the pipe's Length3d.
        /// </summary>
        public PipeSegment GetSegmentAtDistance3d(double distance, double totalDistance, Func<PipeSegment, double> segmentDistance)
        {
            return getSegmentAtDistance(distance, Length3d, x => x.Length3d);
        }


        /// <summary>
        /// Subtracts the lengths of the segments already passed. The 0.0001 tolerance lets a
        /// station at a joint resolve on the earlier segment. A station past the pipe end leaves
        /// the result as the default point. Example with segments of 10 and 5: for station 12, the
        /// first check (10 &gt; 11.9999) fails and len becomes 10; on the second segment segDist is
        /// 2, so the point is taken 2 along it.
        /// </summary>
        public virtual Point3d GetPointAtDistance2d(double distance)
        {
            Point3d result = new Point3d();
            double len = 0;
            foreach (var seg in Segments)
            {
                var segDist = distance - len;
                if (seg.Length2d > segDist - 0.0001)
                {
                    result = seg.GetPointAtDistance2d(segDist);
                    break;
                }
                len += seg.Length2d;
            }
            return result;
        }

        /// <summary>
        /// A segment that returns -1 does not contain the point, so its full length is added and
        /// the walk continues. The first segment that contains the point adds its local distance
        /// and stops the walk. A point on no segment yields the total Length2d.
        /// </summary>
        public virtual double GetDistance2dAtPoint(Point3d pt)
        {
            double retVal = 0;
            foreach (var s in _Segments)
            {
                var dist = s.GetDistance2dAtPoint(pt.GetAs2d());
                if (dist < 0)
                {
                    retVal += s.Length2d;
                    continue;
                }
                retVal += dist;
                break;
            }
            return retVal;
        }

        /// <summary>
        /// Samples the pipe 0.01 before and 0.01 after the station and returns the unit vector
        /// between them, including the vertical component. Near either end the sample is clamped to
        /// the station itself, so only one side is used.
        /// </summary>
        public virtual Vector3d GetDirectionAtDistance2d(double distance2d)
        {
            const double sensitivity = 0.01;
            double d1 = distance2d - sensitivity > 0 ? distance2d - sensitivity : distance2d;
            double d2 = distance2d + sensitivity < Length2d ? distance2d + sensitivity : distance2d;
            var lowP = GetPointAtDistance2d(d1);
            var highP = GetPointAtDistance2d(d2);
            return lowP.GetVectorTo(highP).GetUnitVector();
        }

        /// <summary>
        /// Only the plan projection is passed to the segments, so the height of pt plays no part.
        /// </summary>
        public virtual bool IsPointOnPipe(Point3d pt)
        {
            bool retVal = false;
            foreach (var s in _Segments)
            {
                // A negative distance means the point is not on this segment. A match at distance
                // 0 on a segment is taken as on the pipe.
                var dist = s.GetDistance2dAtPoint(pt.GetAs2d());
                if (dist >= 0)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Projects pt onto each segment, measures the 3d gap to the projected point, and returns
        /// the station of the nearest one. On ties the earlier segment is kept because the
        /// comparison is strict. With no segments the result is 0.
        /// </summary>
        public virtual double GetClosestPointDistance2d(Point3d pt)
        {
            var len = 0d;
            var closestLen = 0d; // distance2d at closest point
            var closestDist = 0d; // distance between closest point and pt
            for (int i = 0; i < _Segments.Count; i++)
            {
                var s = _Segments[i];
                var dist = s.GetDistance2dAtClosestPoint(pt.GetAs2d());
                var point = s.GetPointAtDistance2d(dist);
                var v = pt.GetVectorTo(point);
                var cDist = v.Length;
                if (cDist < 0.0001) // point is on pipe
                {
                    // PERFORMANCE: Exit early since the point will definetly be in closest segment.
                    return len + dist;
                }
                // closestDist starts at 0 and could never be beaten, so the first segment seeds
                // both values.
                if (i == 0)
                {
                    closestDist = cDist;
                    closestLen = len + dist;
                }
                else if (cDist < closestDist)
                {
                    closestDist = cDist;
                    closestLen = len + dist;
                }
                len += s.Length2d;
            }
            return closestLen;
        }

        /// <summary>
        /// Same search as GetClosestPointTo's station counterpart, but it starts from an infinite
        /// minimum and returns both the point and its station. It needs at least one segment: with
        /// none, closest stays null when it is read.
        /// </summary>
        public virtual Point3d GetClosestPointTo(Point3d pt, ref double distance2d)
        {
            var calcHelper = DI.Get<IPipeCalculatorHelper>();
            Tuple<double, Point3d> closest = null;
            double minDist = double.PositiveInfinity;
            double len = 0;
            for (int i = 0; i < _Segments.Count; i++)
            {
                var s = _Segments[i];
                var dist = calcHelper.GetDistance2dAtClosestPoint(s.Start.GetAs2d(), s.End.GetAs2d(), s.Bulge, pt.GetAs2d());
                var point = s.GetPointAtDistance2d(dist);
                var v = point.GetVectorTo(pt);
                var cDist = v.Length;
                if (cDist < minDist)
                {
                    closest = Tuple.Create(len + dist, point);
                    minDist = cDist;
                }
                len += s.Length2d;
            }
            distance2d = closest.Item1;
            return closest.Item2;
        }
        /// <summary>
        /// Convenience overload that discards the station.
        /// </summary>
        public virtual Point3d GetClosestPointTo(Point3d pt)
        {
            var distance2d = 0d;
            return GetClosestPointTo(pt, ref distance2d);
        }

        #region Private functions

        /// <summary>
        /// Returns null outside 0..totalDistance. A segment is skipped only when its end lies
        /// strictly before the station, so a station on a joint returns the earlier segment. With
        /// segments of 10 and 5: distance 10 gives the first segment (10 &lt; 10 is false);
        /// distance 12 skips it and returns the second.
        /// </summary>
        private PipeSegment getSegmentAtDistance(double distance, double totalDistance, Func<PipeSegment, double> segmentDistance)
        {
            if (distance < 0 || totalDistance < distance)
                return null;
            double len = 0;
            PipeSegment retVal = null;
            foreach (var s in Segments)
            {
                if (len + segmentDistance(s) < distance)
                {
                    len += segmentDistance(s);
                    continue;
                }
                retVal = s;
                break;
            }
            return retVal;
        }

        #region Public methods
        /// <summary>
        /// The segments go in front in the order given and are not joined to the old first
        /// segment's Start.
        /// </summary>
        public void InsertBeggining(params PipeSegment[] segments)
        {
            _Segments.InsertRange(0, segments);
            SegmentsChanged();
        }
        /// <summary>
        /// Add pipe segment at the end
        /// </summary>
        /// <param name="segments"></param>
        public void AddPipeSegment(params PipeSegment[] segments)
        {
            // The new segments are not joined to the old last segment's End.
            _Segments.AddRange(segments);
            SegmentsChanged();
        }
        /// <summary>
        /// Insert new segment BEFORE the given one
        /// </summary>
        /// <param name="seg"></param>
        /// <param name="newSegment"></param>
        public void InsertBefore(PipeSegment seg, PipeSegment newSegment)
        {
            // IndexOf uses PipeSegment.Equals, which compares geometry, so it finds the first
            // segment equal in value to seg, not necessarily the same instance. The same applies
            // in the methods below.
            int index = _Segments.IndexOf(seg);
            if (index == -1)
                throw new ArgumentException("Segment does not exist!");
            _Segments.Insert(index, newSegment);
            SegmentsChanged();
        }
        /// <summary>
        /// Insert new segment AFTER given one
        /// </summary>
        /// <param name="seg"></param>
        /// <param name="newSegment"></param>
        public void InsertAfter(PipeSegment seg, PipeSegment newSegment)
        {
            int index = _Segments.IndexOf(seg);
            if (index == -1)
                throw new ArgumentException("Segment does not exist!");
            // When seg is the last segment, index + 1 equals Count, and Insert appends.
            _Segments.Insert(index + 1, newSegment);
            SegmentsChanged();
        }
        /// <summary>
        /// Replace given segment with new one
        /// </summary>
        /// <param name="old"></param>
        /// <param name="newSegment"></param>
        public void Replace(PipeSegment old, PipeSegment newSegment)
        {
            int index = _Segments.IndexOf(old);
            if (index == -1)
                throw new ArgumentException("Segment does not exist!");
            // Remove also matches by value, so it removes the element at index, and newSegment
            // takes that same place.
            _Segments.Remove(old);
            _Segments.Insert(index, newSegment);
            SegmentsChanged();
        }

        public void ClearPipeSegments()
        {
            _Segments.Clear();
            SegmentsChanged();
        }
        /// <summary>
        /// Remove pipe segment. Does not influence other segments.
        /// </summary>
        /// <param name="seg"></param>
        public void RemovePipeSegment(PipeSegment seg)
        {
            // After removal the gap is closed by stretching a neighbour; its Bulge is left
            // unchanged. Example with A(0-10), B(10-15), C(15-20): removing B gives index 1 <
            // Count 2, so C.Start becomes 10. Removing C instead gives index 2 == Count, so B.End
            // becomes 20.
            int index = _Segments.IndexOf(seg);
            if (index == -1)
                return;
            _Segments.Remove(seg);
            if (_Segments.Count > 0)
            {
                if (index == _Segments.Count)
                    _Segments[index - 1].End = seg.End;
                else
                    _Segments[index].Start = seg.Start;
            }
            SegmentsChanged();
        }

        /// <summary>
        /// Returns a new list of the same segment instances. Example with 5 segments: GetRange(3)
        /// sets count to 5, which is clipped to 2, returning segments 3 and 4.
        /// </summary>
        public IEnumerable<PipeSegment> GetRange(int startIndex = 0, int count = 0)
        {
            if (count < 0)
                return new PipeSegment[0];
            count = count > 0 ? count : _Segments.Count; // if count == 0 we want to have the rest of whole collection from startIndex forward.
            if (startIndex >= _Segments.Count)
                return new PipeSegment[0];
            if (startIndex + count > _Segments.Count)
                count = _Segments.Count - startIndex; // Collection is too short, take as much as you can.
            return _Segments.GetRange(startIndex, count);
        }
        /// <summary>
        /// Remove all segments from given to the very end.
        /// </summary>
        /// <param name="seg"></param>
        public void RemovePipeSegmentToEnd(PipeSegment seg)
        {
            int index = _Segments.IndexOf(seg);
            if (index == -1)
                return;
            // limit is read before the loop because Count shrinks. Each RemoveAt(index) shifts the
            // rest down, so the loop runs Count - index times; with 5 segments and index 2 it
            // removes 3.
            int limit = _Segments.Count;
            for (int i = index; i < limit; i++)
                _Segments.RemoveAt(index);
            SegmentsChanged();
        }

        /// <summary>
        /// This is the only place the cached pipe lengths are recomputed, so every list edit must
        /// end here.
        /// </summary>
        private void SegmentsChanged()
        {
            Length2d = _Segments.Sum(x => x.Length2d);
            Length3d = _Segments.Sum(x => x.Length3d);
        }

        #region LHP points
        // The LHP points of a pipe are the joints between its segments (the bends the user picked
        // or inserted; the editor adds, moves and deletes them).

        public bool HasLHPPoints() => _Segments.Count > 1;

        /// <summary>
        /// Returns the Start of every segment except the first, so n segments give n-1 points, as a
        /// snapshot list.
        /// </summary>
        public IEnumerable<Point3d> GetLHPPoints() => _Segments.Skip(1).Select(x => x.Start).ToList();

        /// <summary>
        /// A pipe whose start and end lie on one vertical (no 2d length).
        /// </summary>
        public bool IsVertical() => DoubleHelper.AreEqual(Length2d, 0, 0.0001);

        /// <summary>
        /// Splits the segment at the 2d station into two, joined at a new LHP point (an arc stays
        /// an arc through the same points). Outside the pipe nothing changes.
        /// </summary>
        public void InsertLHPPoint(double distance2d)
        {
            // The station is made local by subtracting the lengths of the segments before this
            // one. Both midpoints are read before End changes, because they depend on the current
            // endpoints and bulge. For a segment 8 long split at d = 2, the midpoints are taken at
            // 1 and at 2 + 3 = 5. The copy is made before seg.End is set, so it keeps the original
            // End and bulge. For arcs, each half is then refitted through its own midpoint.
            var seg = GetSegmentAtDistance2d(distance2d);
            if (seg == null)
                return;
            int index = _Segments.IndexOf(seg);
            double segStart = _Segments.Take(index).Sum(x => x.Length2d);
            double d = distance2d - segStart;
            var pt = seg.GetPointAtDistance2d(d);
            var firstMiddle = seg.GetPointAtDistance2d(d / 2);
            var secondMiddle = seg.GetPointAtDistance2d(d + (seg.Length2d - d) / 2);
            var second = new PipeSegment(seg) { Start = pt };
            seg.End = pt;
            if (seg.IsArc)
            {
                seg.SetArcPoint(firstMiddle);
                second.SetArcPoint(secondMiddle);
            }
            _Segments.Insert(index + 1, second);
            SegmentsChanged();
        }

        /// <summary>
        /// Moves the LHP point closest to oldLhp to newLhp (both segments at it follow).
        /// </summary>
        public void MoveLHPPoint(Point3d oldLhp, Point3d newLhp)
        {
            // GetLHPIndex returns at most Count - 2, so i + 1 is always a valid index. The
            // midpoints are taken before the move so that arcs can be refitted through them.
            int i = GetLHPIndex(oldLhp);
            if (i < 0)
                return;
            var before = _Segments[i];
            var after = _Segments[i + 1];
            var m1 = before.GetMiddlePoint();
            var m2 = after.GetMiddlePoint();
            before.End = newLhp;
            after.Start = newLhp;
            if (before.IsArc)
                before.SetArcPoint(m1);
            if (after.IsArc)
                after.SetArcPoint(m2);
            SegmentsChanged();
        }

        /// <summary>
        /// Deletes the LHP point closest to lhp: its two segments become one.
        /// </summary>
        public void DeleteLHPPoint(Point3d lhp)
        {
            // Removes the segment before the joint. RemovePipeSegment then pulls the next
            // segment's Start back to the removed Start, so one segment spans both.
            int i = GetLHPIndex(lhp);
            if (i < 0)
                return;
            RemovePipeSegment(_Segments[i]);
        }

        /// <summary>
        /// The LHP point closest to pt; distance is its 2d distance from pt. Without LHP points,
        /// the default point and distance 0.
        /// </summary>
        public Point3d GetClosestLHPPointTo(Point3d pt, out double distance)
        {
            distance = 0;
            int i = GetLHPIndex(pt);
            if (i < 0)
                return default(Point3d);
            // The joint is the End of segment i. The distance is measured in plan only.
            var lhp = _Segments[i].End;
            distance = lhp.GetAs2d().GetDistanceTo(pt.GetAs2d());
            return lhp;
        }

        /// <summary>
        /// The points before and after the LHP point closest to lhp (the other ends of its two
        /// segments).
        /// </summary>
        public void GetLHPRelatedPoints(Point3d lhp, ref Point3d previous, ref Point3d next)
        {
            // When there is no joint, previous and next are left as the caller passed them.
            int i = GetLHPIndex(lhp);
            if (i < 0)
                return;
            previous = _Segments[i].Start;
            next = _Segments[i + 1].End;
        }

        /// <summary>
        /// Index of the segment that ends at the LHP point closest to pt; -1 without LHP points.
        /// </summary>
        private int GetLHPIndex(Point3d pt)
        {
            // The last segment's End is the pipe end, not a joint, so it is excluded. With fewer
            // than 2 segments the result stays -1. Ties keep the earlier joint.
            int index = -1;
            double min = double.MaxValue;
            for (int i = 0; i < _Segments.Count - 1; i++)
            {
                double d = _Segments[i].End.GetAs2d().GetDistanceTo(pt.GetAs2d());
                if (d < min)
                {
                    min = d;
                    index = i;
                }
            }
            return index;
        }
        #endregion LHP points

        /// <summary>
        /// Changes start point of whole pipe.
        /// </summary>
        /// <param name="newStart"></param>
        public void ChangeStartPoint(Point3d newStart)
        {
            // Only the first segment's Start moves; its Bulge is left as is.
            if (_Segments.Count == 0)
                throw new MyExceptions.NullReferenceException("Pipe segment must exist to change StartPoint", null);
            _Segments.First().Start = newStart;
            SegmentsChanged();
        }

        /// <summary>
        /// Changes end point of whole pipe.
        /// </summary>
        /// <param name="newEnd"></param>
        public void ChangeEndPoint(Point3d newEnd)
        {
            if (_Segments.Count == 0)
                throw new MyExceptions.NullReferenceException("Pipe segment must exist to change EndPoint", null);
            // The middle point is read before End moves so that an arc can be refitted through it.
            var seg = _Segments.Last();
            var m = seg.GetMiddlePoint();
            seg.End = newEnd;
            if (seg.IsArc)
            {
                seg.SetArcPoint(m);
            }
            SegmentsChanged();
        }

        /// <summary>
        /// Each segment's setters update its own lengths. Moving every point by the same offset
        /// leaves the sums unchanged, so SegmentsChanged is not called.
        /// </summary>
        public void Translate(Vector3d translate)
        {
            foreach (var s in _Segments)
                s.Translate(translate);
        }

        public void AdjustEndHeightToSlope(double slope)
        {
            if (DoubleHelper.AreEqual(slope, 0, 0.00001))
                return;
            // The end is moved so the straight Start-to-End drop equals slope × Length2d. Example:
            // Start.Z 100, slope 0.01 and Length2d 50 give End.Z 99.5. Only the last point moves;
            // intermediate joints keep their heights. A slope of 0 (within 0.00001) changes
            // nothing.
            var newEndZ = Start.Z - slope * Length2d;
            ChangeEndPoint(End.GetOnZ(newEndZ));
        }

        public double GetCurrentSlopeRatio()
        {
            // Uses only Start and End, ignoring intermediate points.
            return PipeSlope.CreateFromPoints(Start, End).SlopeRatio;
        }
        #endregion Public methods
        #endregion Private functions

        /// <summary>
        /// Value equality: Name and Material via the base class, then Diameter, both lengths and
        /// MinSlope within 0.0001, exact Start and End, and each segment pairwise. Id, Status,
        /// Entwaesserungsart and Profile are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Pipe))
                return false;
            var p = obj as Pipe;
            if (p == null)
                return false;
            // obj is typed as object, so this is a reference comparison, not the overloaded
            // operator, and it cannot recurse.
            if (this == obj)
                return true;
            if (!base.Equals(obj))
                return false;
            var thisPipe = this;
            var otherPipe = p;
            if (!thisPipe.Diameter.AreEqual(otherPipe.Diameter, 0.0001))
                return false;
            if (!thisPipe.Length2d.AreEqual(otherPipe.Length2d, 0.0001))
                return false;
            if (!thisPipe.Length3d.AreEqual(otherPipe.Length3d, 0.0001))
                return false;
            if (!thisPipe.MinSlope.AreEqual(otherPipe.MinSlope, 0.0001))
                return false;
            if (thisPipe.Start != otherPipe.Start)
                return false;
            if (thisPipe.End != otherPipe.End)
                return false;
            if (thisPipe._Segments.Count != otherPipe._Segments.Count)
                return false;
            for (int i = 0; i < thisPipe._Segments.Count; i++)
            {
                if (thisPipe._Segments[i] != otherPipe._Segments[i])
                    return false;
            }
            return true;
        }

        public static bool operator ==(Pipe p1, Pipe p2)
        {
            // A null left side is equal only to another null. Otherwise Equals returns false for a
            // null right side.
            if (((object)p1) == null)
                return ((object)p1) == ((object)p2);
            return p1.Equals(p2);
        }

        public static bool operator !=(Pipe p1, Pipe p2)
        {
            return !(p1 == p2);
        }

        /// <summary>
        /// The hash is the Id alone.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }
    }
}
