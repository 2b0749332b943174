using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Inventories.GeometryAssignment.Data;
using CadPlugin.SewageHelpers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using MyUtilities.Geometry;
using Punkt = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt;
using GeometryKante = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Kante;

namespace CadPlugin.Inventories.CadToInventories.Data
{
    /// <summary>
    /// A new pipe (Objektart 1, a Haltung) collected from a line or polyline of the drawing; its
    /// geometry edges are the entity's points.
    /// </summary>
    class PipeAdapter : IAdapter
    {
        public PipeAdapter()
        {
            // No parent: the object is top-level. Each child below is built with its parent and
            // then set as its Auswahlelement.
            Abwasser = new AbwassertechnischeAnlagen(null) { Objektart = 1 };
            var kante = new Kante(Abwasser) { KantenTyp = 0 };
            kante.Auswahlelement = new Haltung(kante);
            Abwasser.Auswahlelement = kante;
        }

        public AbwassertechnischeAnlagen Abwasser { get; }
        public ObjectId CadEntity { get; private set; }

        public IEnumerable<ObjectId> GetAssociatedObjectIds()
        {
            // Yields nothing until SetCadEntity has been called.
            if (!CadEntity.IsNull) yield return CadEntity;
        }

        public void SetCadEntity(ObjectId entity, List<Point3d> points)
        {
            CadEntity = entity;
            var gd = GeometryData.Get(Abwasser);
            // Clearing first makes a repeated call replace the geometry instead of adding to it.
            gd.Kantes.Clear();
            // n points give n-1 edges, e.g. 3 points give 0-1 and 1-2; fewer than 2 points give no
            // edges.
            for (int i = 1; i < points.Count; i++)
            {
                var k = new GeometryKante(gd) { Start = new Punkt(gd), Ende = new Punkt(gd) };
                k.Start.SetPoint3d(points[i - 1]);
                k.Ende.SetPoint3d(points[i]);
                gd.Kantes.Add(k);
            }
        }
    }

    /// <summary>
    /// A new shaft (Objektart 2, a Knoten with a Schacht) collected from a block or circle of the
    /// drawing; its SMP point is the entity's position.
    /// </summary>
    class ShaftAdapter : IAdapter
    {
        public ShaftAdapter()
        {
            Abwasser = new AbwassertechnischeAnlagen(null) { Objektart = 2 };
            var knoten = new Knoten(Abwasser) { KnotenTyp = 0 };
            knoten.Auswahlelement = new Schacht(knoten);
            Abwasser.Auswahlelement = knoten;
        }

        public AbwassertechnischeAnlagen Abwasser { get; }
        public ObjectId CadEntity { get; private set; }

        public IEnumerable<ObjectId> GetAssociatedObjectIds()
        {
            if (!CadEntity.IsNull) yield return CadEntity;
        }

        public void SetCadEntity(ObjectId entity, Point3d position)
        {
            CadEntity = entity;
            var gd = GeometryData.Get(Abwasser);
            // After each call the geometry holds exactly one point, the SMP.
            gd.Punkts.Clear();
            var p = new Punkt(gd) { PunktattributAbwasser = "SMP" };
            p.SetPoint3d(position);
            gd.Punkts.Add(p);
        }
    }
}
