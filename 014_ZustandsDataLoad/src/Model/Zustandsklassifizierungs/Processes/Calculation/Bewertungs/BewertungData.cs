/*
 * Declares BewertungData, a public class in the Bewertungs namespace that has no fields,
 * properties or methods.
 */
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs.BewertungDatas;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs;


namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs
{
	public class BewertungData
	{
	
	}
}
