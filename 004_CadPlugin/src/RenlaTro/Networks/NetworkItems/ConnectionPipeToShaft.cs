/*
 * Connection pipe that ends in a shaft; InputItem returns that DownstreamShaft.
 */
using CadPlugin.RenlaTro.SewageElements;


namespace CadPlugin.RenlaTro.Networks.NetworkItems
{
    public class ConnectionPipeToShaft : ConnectionPipeItem
    {
        public ShaftItem DownstreamShaft { get; set; }

        public override INetworkItem InputItem => DownstreamShaft;

        public ConnectionPipeToShaft(Pipe p) : base(p) { }
    }
}
