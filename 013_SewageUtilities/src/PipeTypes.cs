namespace SewageUtilities
{
    /// <summary> Entwässerungsart of a pipe (the members of 030's PipeType). </summary>
    public enum PipeWaterType
    {
        MISCHWASSER,
        REGENWASSER,
        SCHMUTZWASSER
    }

    /// <summary> The ISYBAU code of an Entwässerungsart: KM, KR, KS. </summary>
    public static class PipeWaterTypeIsybauConverter
    {
        public static string ToIsybau(PipeWaterType type)
        {
            switch (type)
            {
                case PipeWaterType.REGENWASSER: return "KR";
                case PipeWaterType.SCHMUTZWASSER: return "KS";
                default: return "KM";
            }
        }
    }

    /// <summary> Gravity or pressure pipe; the label of a pressure pipe shows its pressure. </summary>
    public enum PipePressureSystem
    {
        Freispiegelleitung,
        Druckleitung
    }
}
