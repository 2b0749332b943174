using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.SewageHelpers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries;
using MyUtilities.Geometry;
using Punkt = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt;

namespace CadPlugin.Inventories.GeometryAssignment.Data
{
    /// <summary>
    /// A pipe of the inventory whose course is taken from a line or polyline of the drawing: its
    /// geometry edges (Kanten) are the picked entity's points.
    /// </summary>
    class PipeAdapter : IAdapter
    {
        public PipeAdapter(Inventory.CAD.GeometryAssignment.Data.Pipe pipe)
        {
            Pipe = pipe;
            IsybauGeometryExists = IsGeometryAssigned;
        }

        public Inventory.CAD.GeometryAssignment.Data.Pipe Pipe { get; }
        public string Name => Pipe.Name;
        public ObjectId AssociatedCadEntity { get; private set; }
        public bool IsCadObjectAssigned => !AssociatedCadEntity.IsNull;
        public bool IsGeometryAssigned => Kantes.Any();
        public bool IsybauGeometryExists { get; }

        private IEnumerable<Kante> Kantes => Pipe.Abwasser.Geometrie?.GeometrieDaten?.Kantes ?? Enumerable.Empty<Kante>();

        public Point3d Start => Kantes.First().Start.GetPoint3d();
        public Point3d End => Kantes.Last().Ende.GetPoint3d();

        public IEnumerable<ObjectId> GetAssociatedObjectIds()
        {
            if (IsCadObjectAssigned) yield return AssociatedCadEntity;
        }

        /// <summary> The pipe's edges become the polyline through the points; the entity is linked. </summary>
        public void AssignGeometry(List<Point3d> points, ObjectId entity)
        {
            AssociatedCadEntity = entity;
            var gd = GeometryData.Get(Pipe.Abwasser);
            gd.Kantes.Clear();
            for (int i = 1; i < points.Count; i++)
            {
                var k = new Kante(gd) { Start = new Punkt(gd), Ende = new Punkt(gd) };
                k.Start.SetPoint3d(points[i - 1]);
                k.Ende.SetPoint3d(points[i]);
                gd.Kantes.Add(k);
            }
        }
    }

    /// <summary>
    /// A shaft of the inventory whose bottom centre (SMP point) is taken from a block or circle of
    /// the drawing.
    /// </summary>
    class ShaftAdapter : IAdapter
    {
        public ShaftAdapter(Inventory.CAD.GeometryAssignment.Data.Shaft shaft)
        {
            Shaft = shaft;
            IsybauGeometryExists = IsGeometryAssigned;
        }

        public Inventory.CAD.GeometryAssignment.Data.Shaft Shaft { get; }
        public string Name => Shaft.Name;
        public ObjectId AssociatedCadEntity { get; private set; }
        public bool IsCadObjectAssigned => !AssociatedCadEntity.IsNull;
        public bool IsGeometryAssigned => Smp != null;
        public bool IsybauGeometryExists { get; }

        private Punkt Smp => SewageObjectHelpers.GetPunktByAttribut(Shaft.Abwasser, "SMP");

        /// <summary>
        /// The SMP point: set, it takes the position's plan coordinates (its height stays, a
        /// picked 2D symbol has none).
        /// </summary>
        public Point3d CenterBottom
        {
            get => Smp?.GetPoint3d() ?? new Point3d();
            set
            {
                var p = Smp;
                if (p == null)
                {
                    var gd = GeometryData.Get(Shaft.Abwasser);
                    p = new Punkt(gd) { PunktattributAbwasser = "SMP" };
                    gd.Punkts.Add(p);
                }
                p.Rechtswert = value.X;
                p.Hochwert = value.Y;
            }
        }

        public IEnumerable<ObjectId> GetAssociatedObjectIds()
        {
            if (IsCadObjectAssigned) yield return AssociatedCadEntity;
        }

        public void AssignCadEntity(ObjectId entity, Point3d position)
        {
            AssociatedCadEntity = entity;
            CenterBottom = position;
        }
    }

    static class GeometryData
    {
        /// <summary> The object's geometry data, created when it has none. </summary>
        public static Geometriedaten Get(AbwassertechnischeAnlagen ab)
        {
            if (ab.Geometrie == null) ab.Geometrie = new Geometrie(ab);
            if (ab.Geometrie.GeometrieDaten == null) ab.Geometrie.GeometrieDaten = new Geometriedaten(ab.Geometrie);
            return ab.Geometrie.GeometrieDaten;
        }
    }
}
