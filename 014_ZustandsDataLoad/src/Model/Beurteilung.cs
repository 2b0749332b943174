/*
 * Holds the numeric results of one assessment, namely several double figures and an integer class,
 * together with a damage list that the constructor creates empty and that code outside the class
 * cannot replace.
 */
using System.Collections.Generic;

namespace ZustandsDataLoad.Model
{
    public class Beurteilung
    {
        public Beurteilung()
        {
            Damages = new List<CalculatedSingleDamage>();
        }
        public double Schadenslangenzahl { get; set; }
        public double VorflaufigeObjektzahl { get; set; }
        public double Untersuchungslange { get; set; }
        public double SLZ_OZv_UL { get; set; }
        public double Zusatzpunkte { get; set; }
        public double endgultige { get; set; }

        public int Objektklasse { get; set; }

        public List<CalculatedSingleDamage>  Damages { get;private set; }
        
    }
}
