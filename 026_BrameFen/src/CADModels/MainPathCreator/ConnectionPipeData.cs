/*
 * Holds one connection: its start shaft, its pipe, the main-path element it joins and the position
 * of that join.
 */
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;

namespace BrameFen.CADModels.MainPathCreator
{

	public class ConnectionPipeData
	{
		public Shaft StartShaft { get; set; }
		public Pipe ConnectionPipe { get; set; }
		public SewageElement MainElement { get; set; }				
		public ConnectionPosition Position { get; set; }
	}
}
