namespace CadPlugin.PositionMaker.Models
{
    /// <summary>
    /// The unit of a position's quantity, as UnitAssociations reads it from the unit text.
    /// </summary>
    enum Unit
    {
        NotAUnit,
        Piece,
        Meter,
        SquareMeter,
    }
}
