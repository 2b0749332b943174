/*
 * Wraps a Lagedaten record for string-based form binding and copies its set values onto another
 * record. Stationing values are formatted with ToStringInvariant and parsed with DoubleHelper, and
 * positions are handled as integers. Each of these reads as empty while its IsSet flag is false.
 * Setters write parsed values straight into the wrapped record. CopyValuesTo then passes on only
 * the fields whose flags are set, so unset fields leave the destination untouched.
 */
using System;
using Isybau2015;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Sanierungs.Massnahmens;

namespace Inventory.View.Orders.Models
{
    class LagedatenFacade
    {
        public string LagedatenStationierungAnfang
        {
            get
            {
                var res = source.StationierungAnfangIsSet;
                if (res)
                    return source.StationierungAnfang.ToStringInvariant(2);
                else
                    return "";
            }
            // Text that is neither empty nor parsable, such as "abc", changes nothing: the old
            // value and flag stay. Only null or empty clears the flag.
            set
            {
                double res;
                if (DoubleHelper.TryParseDoubleInvariant(value, out res))
                    source.StationierungAnfang = res;

                if (string.IsNullOrEmpty(value))
                    source.StationierungAnfangIsSet = false;
            }
        }
        public string LagedatenStationierungEnde
        {
            get
            {
                var res = source.StationierungEndeIsSet;
                if (res)
                    return source.StationierungEnde.ToStringInvariant(2);
                else
                    return "";
            }
            set
            {
                double res;
                if (DoubleHelper.TryParseDoubleInvariant(value, out res))
                    source.StationierungEnde = res;

                if (string.IsNullOrEmpty(value))
                    source.StationierungEndeIsSet = false;
            }
        }
        public string LagedatenDokumentationrichtung
        {
            get
            {
                if (source.DokumentationsrichtungIsSet)
                    return source.Dokumentationsrichtung;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.Dokumentationsrichtung = value;
                else
                    source.DokumentationsrichtungIsSet = false;
            }
        }
        public string LagedatenPositionVon
        {
            get
            {
                var res = source.PositionVonIsSet;
                if (res)
                    return source.PositionVon.ToString();
                else
                    return "";
            }
            // Uses the same rule with int.TryParse: "7" stores 7, "" clears PositionVonIsSet, and
            // "7.5" is ignored.
            set
            {
                int res;
                if (int.TryParse(value, out res))
                    source.PositionVon = res;

                if (string.IsNullOrEmpty(value))
                    source.PositionVonIsSet = false;
            }
        }
        public string LagedatenPositionBis
        {
            get
            {
                var res = source.PositionBisIsSet;
                if (res)
                    return source.PositionBis.ToString();
                else
                    return "";
            }
            set
            {
                int res;
                if (int.TryParse(value, out res))
                    source.PositionBis = res;

                if (string.IsNullOrEmpty(value))
                    source.PositionBisIsSet = false;
            }
        }
        public string LagedatenKommentar
        {
            get
            {
                // The getter returns the stored comment without checking KommentarIsSet.
                return source.Kommentar;
            }
            set
            {
                // The value is always stored, even when it is null or empty, and in those two
                // cases the flag is also cleared.
                source.Kommentar = value;
                if (string.IsNullOrEmpty(value))
                    source.KommentarIsSet = false;
            }
        }

        /// <summary>
        /// The wrapped record, which every setter edits in place.
        /// </summary>
        public Lagedaten source { get; private set; }

        public LagedatenFacade(Lagedaten src)
        {
            source = src;
        }

        /// <summary>
        /// Copies field by field, and only where the source flag is set. The destination keeps its
        /// existing values for unset fields, so this merges rather than replaces.
        /// </summary>
        public void CopyValuesTo(Lagedaten destination)
        {
            if (source.StationierungAnfangIsSet)
                destination.StationierungAnfang = source.StationierungAnfang;
            if (source.StationierungEndeIsSet)
                destination.StationierungEnde = source.StationierungEnde;
            if (source.DokumentationsrichtungIsSet)
                destination.Dokumentationsrichtung = source.Dokumentationsrichtung;
            if (source.PositionVonIsSet)
                destination.PositionVon = source.PositionVon;
            if (source.PositionBisIsSet)
                destination.PositionBis = source.PositionBis;
            // The comment is copied only when its flag is set, even though the getter above
            // ignores that flag.
            if (source.KommentarIsSet)
                destination.Kommentar = source.Kommentar;
        }
    }
}
