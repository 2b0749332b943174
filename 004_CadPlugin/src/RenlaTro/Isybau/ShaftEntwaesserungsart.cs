using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using SewageUtilities;

namespace CadPlugin.RenlaTro.Isybau
{
    /// <summary> A shaft's drainage type: that of the pipe leaving it, else of the pipe entering it. </summary>
    public static class ShaftEntwaesserungsart
    {
        public static PipeWaterType GetWaterTypeForShaft(Shaft shaft, ISewageNetwork network)
        {
            Pipe pipe = network.GetNext(shaft) as Pipe ?? network.GetPrevious(shaft) as Pipe;
            return pipe?.Entwaesserungsart ?? PipeWaterType.MISCHWASSER;
        }
    }

    /// <summary> The drainage type as ISYBAU 2015 writes it (reference table G101). </summary>
    public static class EntwaesserungConverter
    {
        public static string ToIsybauString(PipeWaterType type)
        {
            switch (type)
            {
                case PipeWaterType.REGENWASSER: return "KR";
                case PipeWaterType.SCHMUTZWASSER: return "KS";
                default: return "KM";
            }
        }
    }
}
