using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries {
    /// <summary>
    /// Root of the geometry part. The three lists are get-only and created with the object, so they
    /// start empty, are never null, and can only be filled in place.
    /// </summary>
    public class Geometriedaten : IsybauObject<Geometrie> {
        public Geometriedaten(Geometrie parent) : base(parent) { }
        /// <summary>
        /// The attribute maps this list to the path Knoten/Punkt: Punkt items inside a Knoten
        /// wrapper.
        /// </summary>
        [IsybauElement("Knoten/Punkt")]
        public List<Punkt> Punkts { get; } = new List<Punkt>();
        [IsybauElement("Kanten/Kante")]
        public List<Kante> Kantes { get; } = new List<Kante>();
        [IsybauElement("Polygone/Polygon")]
        public List<Polygon> Polygone { get; } = new List<Polygon>();
    }

    /// <summary>
    /// Punkt takes a Geometriedaten parent, not a Kante. Start, Mitte and Ende are therefore built
    /// against the Geometriedaten that holds this edge.
    /// </summary>
    public class Kante : IsybauObject<Geometriedaten> {
        public Kante(Geometriedaten parent) : base(parent) { }
        public Punkt Start { get => Get<Punkt>(); set => Set(value); }
        public Punkt Mitte { get => Get<Punkt>(); set => Set(value); }
        public Punkt Ende { get => Get<Punkt>(); set => Set(value); }
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens {
    public class Punkt : IsybauObject<Geometriedaten> {
        public Punkt(Geometriedaten parent) : base(parent) { }
        public string PunktattributAbwasser { get => Get<string>(); set => Set(value); }
        public double Rechtswert { get => Get<double>(); set => Set(value); }
        public bool RechtswertIsSet { get => IsSet(); set => SetIsSet(value); }
        public double Hochwert { get => Get<double>(); set => Set(value); }
        public bool HochwertIsSet { get => IsSet(); set => SetIsSet(value); }
        public double Punkthoehe { get => Get<double>(); set => Set(value); }
        public bool PunkthoeheIsSet { get => IsSet(); set => SetIsSet(value); }
    }

    public class Polygon : IsybauObject<Geometriedaten> {
        public Polygon(Geometriedaten parent) : base(parent) { }
        public int PolygonArt { get => Get<int>(); set => Set(value); }
        /// <summary>
        /// This name has to stay qualified. A bare Kante here would bind to Geometries.Kante in the
        /// enclosing namespace, which has a Mitte point and a Geometriedaten parent.
        /// </summary>
        [IsybauElement("Kanten/Kante")]
        public List<Polygons.Kante> Kantes { get; } = new List<Polygons.Kante>();
    }
}

namespace Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Polygons {
    public class Kante : IsybauObject<Polygon> {
        public Kante(Polygon parent) : base(parent) { }
        public Punkt Start { get => Get<Punkt>(); set => Set(value); }
        public Punkt Ende { get => Get<Punkt>(); set => Set(value); }
    }
}
