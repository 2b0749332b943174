namespace CadPlugin.LinetypeToolbars.Data.TableDatas
{
    /// <summary>
    /// Values start at 1; there is no member for zero.
    /// </summary>
    enum ColumnType
    {
        Header = 1,
        Area = 2,
        Length = 3,
        Hoehe = 4,
        Breite = 5,
    }
}
