namespace DTM.DTM.Save
{
    /// <summary>The columns of an ASCII point export, in their default order.</summary>
    enum ASCIIColumns
    {
        Name,
        ColumnX,
        ColumnY,
        ColumnZ
    }

    /// <summary>CSV: comma separated; XYZ: space separated.</summary>
    enum ASCIIExportFormat
    {
        CSV,
        XYZ
    }
}
