/*
 * Network node for a main pipe, linking its start and end shafts and listing the pipe-to-pipe
 * connections that join it. Id comes from Pipe.
 */
using System.Collections.Generic;
using CadPlugin.RenlaTro.SewageElements;


namespace CadPlugin.RenlaTro.Networks.NetworkItems
{
    public class PipeItem : INetworkItem
    {
        public int Id => Pipe.Id;
        public Pipe Pipe { get; private set; }
        public ShaftItem StartShaft { get; set; }
        public ShaftItem EndShaft { get; set; }

        public List<ConnectionPipeToPipe> ConnectionPipes { get; } = new List<ConnectionPipeToPipe>();

        public PipeItem(Pipe p)
        {
            Pipe = p;
        }        
    }
}
