namespace WELBEBEX
{
	/// <summary>
	/// This attribute block definition makes it possible for the
	/// program to distinguish different text blocks and
	/// update them independently.
	/// Most functions are inherited from BlockAttribute
	/// </summary>
	public class CAxisKoteAttribute : BlockAttribute
	{
		//---- Constructor / Destructor ----

		#region Constructor / Destructor

		public CAxisKoteAttribute(string strRegString, string strText, int iType) :
				base(strRegString, strText, iType)
		{
			// Overrides the base registry key so this attribute kind keeps its defaults apart from
			// other block attributes.
			_Defaults.Key = "Software\\talnorio\\AxisKote";
		}

		#endregion

	}
}
