/*
 * Holds the parsed records of one pipe: Isybau96Pipe groups up to three numbered records that
 * share a name. Numeric fields default to -1 so the converter can tell parsed values from absent
 * ones.
 */
namespace Inventory.Model.Isybau96.IsybauItems
{
    class Isybau96Pipe : Isybau96Item
    {
        /// <summary>
        /// The name comes from the first present record, checked in the order 1, 2, 3.
        /// </summary>
        public override string Name => Pipe1?.Name ?? Pipe2?.Name ?? Pipe3.Name ?? throw new MyExceptions.NullReferenceException();

        public Isybau96Pipe1 Pipe1 { get; set; }
        public Isybau96Pipe2 Pipe2 { get; set; }
        public Isybau96Pipe3 Pipe3 { get; set; }
    }

    class Isybau96Pipe1
    {
        public string Name { get; set; }
        public string StartShaft { get; set; }
        public string EndShaft { get; set; }
        public double StartHeight { get; set; }
        public double EndHeight { get; set; }
        /// <summary>
        /// -1 means the field could not be parsed; the converter copies a profile only when the
        /// value is 0 or greater.
        /// </summary>
        public int DiameterHorizontalMM { get; set; } = -1;
        public int DiameterVerticalMM { get; set; } = -1;
        public int ProfilArt { get; set; } = -1;
    }

    class Isybau96Pipe2
    {
        public string Name { get; set; }
        public int Status { get; set; } = -1;
        public string EntwaesserungsArt { get; set; }
        public string Material { get; set; }
    }

    class Isybau96Pipe3
    {
        public string Name { get; set; }
    }
}
