namespace CadPlugin.RenlaTro.SewageElements
{
    /// <summary>
    /// An element of a sewage network (shaft or pipe), known by its id and name.
    /// </summary>
    public interface ISewageElement
    {
        int Id { get; set; }
        string Name { get; set; }
    }
}
