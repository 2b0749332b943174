/*
 * Keeps a list of PipeShaftData records; it starts empty and callers add to it through Data.
 */
using System.Collections.Generic;
using CadPlugin.Sewage.Create.Settings;

namespace CadPlugin.Sewage.Planning
{
	class PipeShaftDataHistory
	{
		public IList<PipeShaftData> Data { get; private set; }
		public PipeShaftDataHistory()
		{
			Data = new List<PipeShaftData>();
		}
	}
}
