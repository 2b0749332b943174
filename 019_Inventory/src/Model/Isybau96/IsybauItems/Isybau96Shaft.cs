/*
 * Holds the parsed records of one shaft: Isybau96Shaft groups up to three numbered records that
 * share a name.
 */
namespace Inventory.Model.Isybau96.IsybauItems
{
    class Isybau96Shaft : Isybau96Item
    {
        /// <summary>
        /// The name comes from the first present record, checked in the order 1, 2, 3.
        /// </summary>
        public override string Name => Shaft1?.Name ?? Shaft2?.Name ?? Shaft3.Name ?? throw new MyExceptions.NullReferenceException();

        public Isybau96Shaft1 Shaft1{ get; set; }
        public Isybau96Shaft2 Shaft2 { get; set; }
        public Isybau96Shaft3 Shaft3 { get; set; }
    }

    class Isybau96Shaft1
    {
        public string Name { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double DmpZ { get; set; }
        public int Status { get; set; } = -1;
    }

    class Isybau96Shaft2
    {
        public string Name { get; set; }
        public double SmpZ { get; set; }
        /// <summary>
        /// Stays Rund unless the record's shape code is E.
        /// </summary>
        public ShaftShape Shape { get; set; } = ShaftShape.Rund;
        /// <summary>
        /// -1 marks an unparsed size; CheckDiameters replaces all four when AufbauBreite is below
        /// 0.0001.
        /// </summary>
        public double DeckelBreite { get; set; } = -1;
        public double DeckelLaenge { get; set; } = -1;
        public double AufbauBreite { get; set; } = -1;
        public double AufbauLaenge { get; set; } = -1;
    }

    class Isybau96Shaft3
    {
        public string Name { get; set; }
    }
}
