/*
 * Abstract network node for a connection pipe, holding its Pipe, start shaft and position; each
 * subclass makes InputItem return its downstream element.
 */
using CadPlugin.RenlaTro.SewageElements;

namespace CadPlugin.RenlaTro.Networks.NetworkItems
{
    public abstract class ConnectionPipeItem : INetworkItem
    {
        public virtual INetworkItem InputItem { get; set; }

        /// <summary>
        /// Id reads through Pipe, so Pipe must not be null.
        /// </summary>
        public int Id => Pipe.Id;
        public Pipe Pipe { get; }
        public ShaftItem StartShaft { get; set; }

        private ConnectionPosition _connection;
        public ConnectionPosition Connection { get => _connection; set => _connection = value; }

        protected ConnectionPipeItem(Pipe p) => Pipe = p;

    }
}
