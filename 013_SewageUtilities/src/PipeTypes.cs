namespace SewageUtilities
{
    /// <summary> Entwässerungsart of a pipe (the members of 030's PipeType). </summary>
    public enum PipeWaterType
    {
        MISCHWASSER,
        REGENWASSER,
        SCHMUTZWASSER
    }

    /// <summary> Gravity or pressure pipe; the label of a pressure pipe shows its pressure. </summary>
    public enum PipePressureSystem
    {
        Freispiegelleitung,
        Druckleitung
    }
}
