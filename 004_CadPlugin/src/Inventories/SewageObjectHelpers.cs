/*
 * Extension and static helpers that read data from the sewage object model and draw polygon
 * geometry into the caller's transaction. GetPolygonPoints turns a chain of polygon edges into an
 * ordered point list, and the two draw methods turn that list into a Polyline or a Polyline3d.
 * Neither draw method commits; whether the entities persist depends on the caller's transaction.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using Isybau2015.Ownerships;
using Aa = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen;
using Ak = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante;
using G2 = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries;
using Gdata = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Gpoly = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Polygon;
using H = CadPlugin.SewageHelpers.IsybauHelpers;
using Kn = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten;
using Pg = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schacht;
using Pu = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt;
using Sc = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Aufbau;
using U1 = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Unterteil;

namespace CadPlugin.Inventories
{
    internal static class SewageObjectHelpers
    {
        /// <summary>
        /// Vraca vlasnika AT (ili null).
        /// </summary>
        /// <param name="ab"></param>
        /// <returns></returns>
        public static string GetOwner(this Aa ab)
        {
            // Walks three parents up to the owners collection; a null anywhere up to the ownership
            // entry gives null, otherwise the trimmed owner string.
            return ab?.Parent?.Parent?.Parent?.Owners?.GetOwnership(ab)?.Owner.Trim();
        }

        /// <summary>
        /// Vraca tacku po atributu ili null.
        /// </summary>
        /// <param name="ab">AT</param>
        /// <param name="att">atribut</param>
        /// <returns></returns>
        public static Pu GetPunktByAttribut(Aa ab, string att)
        {
            // Each missing level of geometry returns null instead of failing.
            if (ab.Geometrie == null)
                return null;

            if (ab.Geometrie.GeometrieDaten == null)
                return null;

            if (ab.Geometrie.GeometrieDaten.Punkts == null)
                return null;

            Pu r = null;
            foreach (var p in ab.Geometrie.GeometrieDaten.Punkts)
            {
                // Returns the first point whose attribute equals att by string equality; later
                // matches are ignored.
                if (p.PunktattributAbwasser == att)
                {
                    r = p;
                    break;
                }
            }

            return r;
        }

        /// <summary>
        /// Parsuje poligon na listu tacaka.
        /// </summary>
        /// <param name="poly">poligon</param>
        /// <returns></returns>
        private static List<Point3d> GetPolygonPoints(Gpoly poly)
        {
            var r = new List<Point3d>();

            // The edges are expected to form a chain, each starting where the previous ends: the
            // first edge adds its start and end, each later edge only its end. For example, edges
            // A→B, B→C, C→A give A, B, C, A; no edges give an empty list.
            foreach (var k in poly.Kantes)
            {
                MyUtilities.Geometry.Point3d p;

                if (r.Count == 0)
                {
                    // H.GetPoint3d returns the plugin's own point type, which is copied into an
                    // AutoCAD Point3d.
                    p = H.GetPoint3d(k.Start);
                    r.Add(new Point3d(p.X, p.Y, p.Z));
                }

                p = H.GetPoint3d(k.Ende);
                r.Add(new Point3d(p.X, p.Y, p.Z));
            }

            return r;
        }

        /// <summary>
        /// Kreira polygon od poligona i postavlja kota poligona.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pg"></param>
        /// <returns></returns>
        public static Polyline DrawPolygon2d(TransactionData data, Gpoly pg)
        {
            var p2d = data.Tr.CreateEntity<Polyline>(data.Btr);
            double z = 0.0d;
            bool b = false;

            // Only the first point's Z is kept; all points are added in 2D.
            foreach (var p in GetPolygonPoints(pg))
            {
                if (!b)
                {
                    z = p.Z;
                    b = true;
                }

                p2d.AddPoints(p.GetAs2d());
            }

            // A polyline's vertices share one elevation, so the first Z applies to all; for Z
            // values 102.5 and 103.0 the result is 102.5, and an empty polygon gives 0.
            p2d.Elevation = z;

            return p2d;
        }

        /// <summary>
        /// Crtanje 3d poligona iz geometrie poligona.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pg">poligon</param>
        /// <returns></returns>
        public static Polyline3d DrawPolygon3d(TransactionData data, Gpoly pg)
        {
            var p3d = new Polyline3d();

            // The polyline is appended to the block table record and registered with the
            // transaction before any vertex is added.
            data.Btr.AppendEntity(p3d);
            data.Tr.AddNewlyCreatedDBObject(p3d, true);

            // Points keep their own Z values here, unlike DrawPolygon2d.
            foreach (var p in GetPolygonPoints(pg))
                p3d.AppendPoint(p);

            return p3d;
        }
    }
}
