/*
 * Adapts a KZustand inspection record to the SingleDamage members in the same way as the RZustand
 * adapter. The properties read the stored record on every access.
 */
using CadPlugin.Inventories.Damages;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten;

namespace CadPlugin.Inventories.DataDrawers.Damages
{
    internal class SingleDamageShaft : SingleDamage
    {

        /// <summary>
        /// Unlike the RZustand adapter, the wrapped record is private, so callers see it only
        /// through the overridden properties.
        /// </summary>
        private KZustand kZustand { get; set; }

        public SingleDamageShaft(KZustand kzus)
        {
            kZustand = kzus;


        }

        public override string Ch1 => kZustand.Charakterisierung1;
        public override string Ch2 => kZustand.Charakterisierung2;

        public override string Code => kZustand.InspektionsKode;

        public override string Q1 => kZustand.Auswahlelement1NumerischFormatted;
        public override string Q2 => kZustand.Auswahlelement2NumerischFormatted;
    }
}
