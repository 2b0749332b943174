/*
 * Holds the three integer class values Dichteit, Standsicherheit and Betriebssicherheit, each
 * starting at zero.
 */
namespace ZustandsDataLoad.Model
{
    public class Klassifizierung
    {
        public Klassifizierung()
        {
            Dichteit = 0;
            Standsicherheit = 0;
            Betriebssicherheit = 0;
        }

        public int Dichteit { get; set; }
        public int Standsicherheit { get; set; }
        public int Betriebssicherheit { get; set; }
    }
}
