
namespace _draviTix.Models.NAS.Models.Core
{
    /// <summary> A parcel (AX_Flurstueck): its outline and its number "zaehler/nenner". </summary>
    public class NAS_Flurstueck : NAS_Polyline_Default
    {
        public override bool HasDrawControl => false;

        public string Zaehler { get; set; }
        public string Nenner { get; set; }

        /// <summary> "12/3", or "12" without a denominator. </summary>
        public string Number => string.IsNullOrEmpty(Nenner) ? Zaehler : Zaehler + "/" + Nenner;
    }

    /// <summary> A building (AX_Gebaeude): its outline and its function code. </summary>
    public class NAS_Gebaude : NAS_Polyline_Default
    {
        public override bool HasDrawControl => false;

        public string Gebaeudefunktion { get; set; }
        public string Name { get; set; }
    }
}
