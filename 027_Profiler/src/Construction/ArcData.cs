/*
 * Carries the inputs for creating or editing an Arc: name, prefix, side, named start point, point
 * count and the shape parameter.
 */
using Profiler.Enums;

namespace Profiler.Construction
{
	/// <summary>
	/// Description of ArcData.
	/// </summary>
	public class ArcData : IActionData
	{
		public string Prefix { get; set; }
		public string Name {get; set;}
		public DisplaySide Side {get; set;}
		public string FromPoint {get; set;}
		public int NumberOfPoints {get; set;}

		public IArcParameter Parameter {get; set;}

		public ArcData()
		{
		}
	}
}
