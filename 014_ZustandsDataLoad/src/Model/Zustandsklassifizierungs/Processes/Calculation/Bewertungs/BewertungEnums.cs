namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs
{
    // Rating criteria of an object or a damage (DWA-M 149-3); NONE is "not set".
    public enum Entwasserungssystem { NONE, FLIESSGEWASSER, REGENWASSER, SCHMUTZWASSER, MISCHWASSER }
    public enum Abwasserart { NONE, WASSERGEFAHR }
    public enum WasserschutzzonePipe { NONE, AUSSERHALB, ZONE_III_B, ZONE_III_A, ZONE_II, ZONE_I }
    public enum Grundwasserabstand { NONE, OBERHALB, WECHSELZONE, GRUNDWASSER }
    public enum Bodenart { NONE, TON, SANDIGER, MITTEL }
    public enum LageUmfang { NONE, BORDER, _03, _09, GESAMTER }
    public enum LageVerbindung { NONE, JA, NEIN }
    public enum LageBauteilverbindung { NONE, JA, NEIN }
}

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs.BewertungDatas
{
    /// <summary> Location criteria of a pipe damage. </summary>
    public class BewertungDataPipe : BewertungData
    {
        public LageUmfang LageUmfang { get; set; }
        public LageVerbindung LageVerbindung { get; set; }
    }

    /// <summary> Location criteria of a shaft damage. </summary>
    public class BewertungDataSchacht : BewertungData
    {
        public LageBauteilverbindung LageBauteilverbindung { get; set; }
    }
}
