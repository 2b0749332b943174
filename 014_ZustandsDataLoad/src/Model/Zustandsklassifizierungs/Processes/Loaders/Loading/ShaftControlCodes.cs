/*
 * Classifies a shaft code string as an inspection start or end code by exact comparison with fixed
 * literals, with IsInspectionCode true when either check matches.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Loaders.Loading
{
	public class ShaftControlCodes
	{
		public static bool IsInspectionCode(string damage)
		{
			return IsInspectionStartCode(damage) || IsInspectionEndCode(damage);
		}
		public static bool IsInspectionStartCode(string damage)
		{
			if (damage == "") return true;
			else return false;
		}
		public static bool IsInspectionEndCode(string damage)
		{
			if (damage == "") return true;
			else if (damage == "") return true;
			else return false;
		}
	}
}
