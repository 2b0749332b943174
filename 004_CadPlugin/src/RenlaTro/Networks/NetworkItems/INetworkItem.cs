namespace CadPlugin.RenlaTro.Networks.NetworkItems
{
    /// <summary>
    /// A node of the network index (shaft, pipe, connection pipe), known by its element's id.
    /// </summary>
    public interface INetworkItem
    {
        int Id { get; }
    }
}
