/*
 * Recognises pipe inspection control codes by exact, case-sensitive comparison: BCD is the only
 * start code, BCE and BDC are end codes, and IsInspectionCode is true for any of the three.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Loaders.Loading
{
	public class PipeControlCodes
	{
		public static bool IsInspectionCode(string damage)
		{
			return IsInspectionStartCode(damage) || IsInspectionEndCode(damage);
		}
		public static bool IsInspectionStartCode(string damage)
		{
			if (damage == "BCD") return true;
			else return false;
		}
		public static bool IsInspectionEndCode(string damage)
		{
			if (damage == "BCE") return true;
			else if (damage == "BDC") return true;
			else return false;
		}


	}
}
