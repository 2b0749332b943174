/*
 * Connection pipe that ends in another pipe; InputItem returns that DownstreamPipe.
 */
using CadPlugin.RenlaTro.SewageElements;

namespace CadPlugin.RenlaTro.Networks.NetworkItems
{
    public class ConnectionPipeToPipe : ConnectionPipeItem
    {
        public PipeItem DownstreamPipe { get; set; }

        public override INetworkItem InputItem => DownstreamPipe;

        public ConnectionPipeToPipe(Pipe p) : base(p) { }
    }
}
