/*
 * Holds line-connection settings: source columns, linetype, drawn object, and either one layer or
 * per-group layers.
 */
using System.Collections.Generic;

namespace _123ASCII
{
	public class LineConnectionSettings
	{
		public int PointNameColumnIndex;
		public int ConnectionPointColumnIndex;
		public string Linetype;
		public LineConnectionObject ConnectionObject;

		/// <summary>
		/// A column index of -1 means unset, so connection is used once a point name column is
		/// chosen.
		/// </summary>
		public bool IsLineConnectionUsed => PointNameColumnIndex != -1;
		public bool DrawOnSingleLayer { get; set; }
		public string Layer;
		public IDictionary<string, string> GroupsLayers { get; private set; }

		public LineConnectionSettings()
		{
			PointNameColumnIndex = -1;
			ConnectionPointColumnIndex = -1;
			Linetype = "Continuous";
			ConnectionObject = LineConnectionObject.LINE;

			DrawOnSingleLayer = true;
			Layer = "123_Linienverbindungen";
			GroupsLayers = new Dictionary<string, string>();
		}
	}
}
