using System.Collections.Generic;
using System.Linq;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.DataDrawers;
using CadPlugin.Inventories.DataDrawers.Damages;
using CadPlugin.Inventories.Pipes.Segments;
using CadPlugin.Inventories.Shafts;
using CadPlugin.SewageHelpers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using MyUtilities.Geometry;
using Kante = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante;

namespace CadPlugin.Inventories.Pipes
{
    /// <summary>
    /// A sewage object of Objektart 1 (Kante): its master data, its inspection and the inspection
    /// of the pipe upstream.
    /// </summary>
    public class Pipe : SewageObject
    {
        private List<Segment> segments;

        public Pipe(SewageObjectsCollection owner, AbwassertechnischeAnlagen abwasser,
            InspizierteAbwassertechnischeAnlagen insp, InspizierteAbwassertechnischeAnlagen inspUp)
            : base(owner, abwasser, insp, inspUp)
        {
        }

        /// <summary> The pipe's course: one straight segment per geometry edge, stations running on. </summary>
        private List<Segment> Segments
        {
            get
            {
                if (segments != null) return segments;
                segments = new List<Segment>();
                double distance = 0;
                var kantes = Abwasser.Geometrie?.GeometrieDaten?.Kantes;
                if (kantes != null)
                    foreach (var k in kantes)
                    {
                        if (k.Start == null || k.Ende == null) continue;
                        var s = new LineSegment(k.Start.GetPoint3d(), k.Ende.GetPoint3d(), distance);
                        segments.Add(s);
                        distance = s.EndDistance;
                    }
                return segments;
            }
        }

        public Point3d StartPoint => Segments.First().StartPoint;
        public Point3d EndPoint => Segments.Last().EndPoint;

        /// <summary> 3D length along the segments. </summary>
        public double Length => Segments.Sum(x => x.Length);

        /// <summary> Profile width in metres (0 when not set). </summary>
        public double Diameter
        {
            get
            {
                double d = 0;
                PipeSewageObjectHelpers.GetPipeDiameter(Abwasser, ref d);
                return d;
            }
        }

        /// <summary> The pipe has a course of non-zero length to draw along. </summary>
        public bool IsPipeComplete => Segments.Count > 0 && Length > 0;

        public PositionVector? GetPositionAtDistance(double distance)
        {
            foreach (var s in Segments)
                if (s.DoesBelongToSegment(distance))
                    return s.GetPositionAtDistance(distance);
            return null;
        }

        /// <summary> The course between two stations, each joint once. </summary>
        public IEnumerable<Point3d> GetPoints(double startDistance, double endDistance)
            => Join(Segments.Select(s => s.GetPoints(startDistance, endDistance)));

        public IEnumerable<Point3d> GetAllPoints() => Join(Segments.Select(s => s.GetAllPoints()));

        /// <summary> A segment's first point is dropped where it is the previous segment's last. </summary>
        private static List<Point3d> Join(IEnumerable<IEnumerable<Point3d>> parts)
        {
            var r = new List<Point3d>();
            foreach (var part in parts)
            {
                var points = part.ToList();
                if (r.Count > 0 && points.Count > 0 && r.Last().GetVectorTo(points[0]).Length <= 0.0001)
                    points.RemoveAt(0);
                r.AddRange(points);
            }
            return r;
        }

        /// <summary>
        /// The shafts the pipe runs from (KnotenZulauf) and into (KnotenAblauf), found by name in
        /// the drawn collection; true when both are there.
        /// </summary>
        public bool GetStartEndShaft(ref Shaft start, ref Shaft end)
        {
            var k = Abwasser.Auswahlelement as Kante;
            if (k == null) return false;
            start = OwningCollection.GetShaft(k.KnotenZulauf);
            end = OwningCollection.GetShaft(k.KnotenAblauf);
            return start != null && end != null;
        }

        /// <summary>
        /// The damages of the pipe's inspections by station (distance from the pipe start): an
        /// inspection against the flow (the upstream one) counts its stations from the end. A
        /// line damage (Streckenschaden A) gets its length from its end (B, same number).
        /// </summary>
        public IEnumerable<DamageStation> GetDamagesCollection()
        {
            var stations = new List<DamageStation>();
            AddDamages(stations, Inspizierte, false);
            AddDamages(stations, InspizierteUpstream, true);
            return stations.OrderBy(x => x.Distance);
        }

        private void AddDamages(List<DamageStation> stations, InspizierteAbwassertechnischeAnlagen insp, bool fromEnd)
        {
            var rohr = insp?.OptischeInspektion?.Auswahlelement as Rohrleitung;
            if (rohr == null) return;
            fromEnd = fromEnd || rohr.Inspektionsrichtung == "U";
            foreach (var z in rohr.RZustands)
            {
                var distance = fromEnd ? Length - z.Station : z.Station;
                var damage = new SingleDamagePipe(z);
                if (z.Klassifizierung != null)
                    damage.DamageClass = DamageClassConverter.Convert(z.Klassifizierung.MaxSKeAuto);
                if (z.Streckenschaden == "A")
                {
                    var end = rohr.RZustands.FirstOrDefault(x => x.Streckenschaden == "B" && x.StreckenschadenLfdNr == z.StreckenschadenLfdNr);
                    if (end != null)
                    {
                        damage.IsLineDamage = true;
                        damage.Length = System.Math.Abs(end.Station - z.Station);
                        if (fromEnd) distance -= damage.Length;
                    }
                }
                var st = stations.FirstOrDefault(x => System.Math.Abs(x.Distance - distance) < 0.0001);
                if (st == null)
                {
                    st = new DamageStation(distance, this);
                    stations.Add(st);
                }
                st.Add(damage);
            }
        }
    }
}
