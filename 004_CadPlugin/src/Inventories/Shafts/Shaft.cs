using System.Collections.Generic;
using System.Linq;
using CadPlugin.Inventories.Damages;
using CadPlugin.Inventories.DataDrawers;
using CadPlugin.Inventories.DataDrawers.Damages;
using CadPlugin.SewageHelpers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using MyUtilities.Geometry;
using InspKnoten = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;

namespace CadPlugin.Inventories.Shafts
{
    /// <summary>
    /// A sewage object of every Objektart but 1 (Knoten: shafts and other points).
    /// </summary>
    public class Shaft : SewageObject
    {
        public Shaft(SewageObjectsCollection owner, AbwassertechnischeAnlagen abwasser,
            InspizierteAbwassertechnischeAnlagen insp, InspizierteAbwassertechnischeAnlagen inspUp)
            : base(owner, abwasser, insp, inspUp)
        {
        }

        /// <summary> Shaft bottom centre (SMP point; else the first geometry point). </summary>
        public Point3d Center
        {
            get
            {
                var p = SewageObjectHelpers.GetPunktByAttribut(Abwasser, "SMP")
                    ?? Abwasser.Geometrie?.GeometrieDaten?.Punkts?.FirstOrDefault();
                return p == null ? new Point3d() : p.GetPoint3d();
            }
        }

        public bool IsCoverSet => SewageObjectHelpers.GetPunktByAttribut(Abwasser, "DMP") != null;

        /// <summary> Cover centre (DMP point); the centre when no cover is given. </summary>
        public Point3d CoverPoint
        {
            get
            {
                var p = SewageObjectHelpers.GetPunktByAttribut(Abwasser, "DMP");
                return p == null ? Center : p.GetPoint3d();
            }
        }

        /// <summary> Half the shaft's length (Aufbau/Unterteil, metres; 1 m when not given). </summary>
        public double Radius
        {
            get
            {
                var schacht = ShaftSewageObjectHelper.GetSchacht(Abwasser);
                var data = schacht == null ? new ShaftSewageObjectHelper.SMPData() : ShaftSewageObjectHelper.Get_SMP_Data(schacht);
                return data.Laenge / 2;
            }
        }

        /// <summary> Bottom and cover are both known and apart. </summary>
        public bool IsShaftComplete => IsCoverSet && SewageObjectHelpers.GetPunktByAttribut(Abwasser, "SMP") != null
            && CoverPoint.Z - Center.Z > 0;

        /// <summary> Bottom to cover. </summary>
        public IEnumerable<Point3d> GetAllPoints() => new[] { Center, CoverPoint };

        /// <summary>
        /// The point at a station, counted down from the cover (KZustand VertikaleLage); null
        /// outside the shaft.
        /// </summary>
        public PositionVector? GetPositionAtStation(double distance)
        {
            var depth = CoverPoint.Z - Center.Z;
            if (distance < 0 || distance > depth) return null;
            var cover = CoverPoint;
            return new PositionVector()
            {
                Position = new Point3d(cover.X, cover.Y, cover.Z - distance),
                Direction = new Vector3d(0, 0, -1)
            };
        }

        /// <summary> The shaft between two stations, clamped to it. </summary>
        public IEnumerable<Point3d> GetPoints(double startDistance, double endDistance)
        {
            var depth = CoverPoint.Z - Center.Z;
            var a = GetPositionAtStation(System.Math.Max(0, System.Math.Min(depth, startDistance)));
            var b = GetPositionAtStation(System.Math.Max(0, System.Math.Min(depth, endDistance)));
            if (a == null || b == null) return new Point3d[0];
            return new[] { a.Value.Position, b.Value.Position };
        }

        /// <summary> The shaft inspection's damages by depth below the cover. </summary>
        public IEnumerable<DamageStation> GetDamagesCollection()
        {
            var stations = new List<DamageStation>();
            var knoten = Inspizierte?.OptischeInspektion?.Auswahlelement as InspKnoten;
            if (knoten == null) return stations;
            foreach (var z in knoten.KZustands)
            {
                var damage = new SingleDamageShaft(z);
                if (z.Klassifizierung != null)
                    damage.DamageClass = DamageClassConverter.Convert(z.Klassifizierung.MaxSKeAuto);
                var st = stations.FirstOrDefault(x => System.Math.Abs(x.Distance - z.VertikaleLage) < 0.0001);
                if (st == null)
                {
                    st = new DamageStation(z.VertikaleLage, this);
                    stations.Add(st);
                }
                st.Add(damage);
            }
            return stations.OrderBy(x => x.Distance);
        }
    }
}
