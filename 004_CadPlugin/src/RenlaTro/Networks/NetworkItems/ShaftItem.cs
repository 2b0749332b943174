/*
 * Network node for a shaft with one input pipe, one output pipe and any connection pipes entering
 * it. Id comes from Shaft.
 */
using System.Collections.Generic;
using CadPlugin.RenlaTro.SewageElements;

namespace CadPlugin.RenlaTro.Networks.NetworkItems
{
    public class ShaftItem : INetworkItem
    {
        public int Id => Shaft.Id;
        public Shaft Shaft { get; private set; }
        public PipeItem InputPipe { get; set; }
        public PipeItem OutputPipe { get; set; }
        public List<ConnectionPipeToShaft> InputConnectionPipes = new List<ConnectionPipeToShaft>();

        public ShaftItem(Shaft s) => Shaft = s;
    }
}
