/*
 * Adapts an RZustand inspection record to the SingleDamage members: both characterizations, the
 * inspection code and the two formatted numeric values. The constructor only stores the record,
 * and each property reads it again on every access.
 */
using CadPlugin.Inventories.Damages;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten;

namespace CadPlugin.Inventories.DataDrawers.Damages
{
    internal class SingleDamagePipe : SingleDamage
    {

        public RZustand rZustand { get; private set; }

        /// <summary>
        /// The record is not checked here; a null record makes every overridden property throw on
        /// first access.
        /// </summary>
        public SingleDamagePipe(RZustand rzus)
        {
            rZustand = rzus; 
            
           
        }

        public override string Ch1 => rZustand.Charakterisierung1;
        public override string Ch2 => rZustand.Charakterisierung2;

        public override string Code => rZustand.InspektionsKode;

        public override string Q1 => rZustand.Auswahlelement1NumerischFormatted;
        public override string Q2 => rZustand.Auswahlelement2NumerischFormatted;
    }
}
