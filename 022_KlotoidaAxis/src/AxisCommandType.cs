namespace Klotoida.Axis
{
    /// <summary> What the user chose in NewAxisDIalog (its buttons), read by Klotoida.MyCommands. </summary>
    public enum AxisCommandType
    {
        NoAction,
        NewAxis,
        RenameAxis,
        SetStartPoint,
        SelectAxis,
        DeleteAxis,
        AddEntity,
        DeleteEntity,
        ReverseElements,
        CreateArc,
        CreateClothoide,
        CreateVendeClothoide,
        CreateEggClothoide,
        CreateVerbundClothoide,
        Import,
        Export,
        ImportS40,
        ExportS40,
        ImportLandXML,
        ExportLandXml,
        ExportXml,
        ExportIdmvu,
        ExportPrint,
    }
}
