using System.Xml;
using SObp = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen;
using SKnot = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten;
using ZObp = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen;
using ZOpt = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektion;
using ZKnot = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;
using ZZustand = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten.KZustand;

namespace Inventory.Model.DWA
{
    /// <summary>
    /// Takes one DWA-M 150 node record (KG) into the master data (a node object; the converter
    /// makes it a shaft) and each of its inspections (KI, with their conditions KZ) into the status
    /// data. Fields read: KG001 name, KG302 use of the sewer (text, see EntwaesserungParser); KI104
    /// date, KI105 time; KZ001 vertical position (m), KZ002 code, KZ003/KZ004 characterisations,
    /// KZ005/KZ006 quantifications, KZ007/KZ008 position from/to (clock), KZ009 photo file, KZ014
    /// comment.
    /// </summary>
    static class ShaftDwaLoader
    {
        public static void LoadShaft(XmlNode node, XmlNamespaceManager nsmgr, LoaderData ld)
        {
            string name = DwaNodes.Text(node, "KG001", nsmgr);
            // The node's name and use are taken the same way as in PipeDwaLoader.
            var abw = new SObp(ld.Stam) { Objektbezeichnung = name, Objektart = (int)Isybau2015.E_AbwassertechnischeAnlage.KNOTEN };
            var use = DwaNodes.Text(node, "KG302", nsmgr);
            if (use != null)
                abw.Entwaesserungsart = EntwaesserungParser.ParseFromDwa(use);
            // The master node is created without further fields.
            abw.Auswahlelement = new SKnot(abw);
            ld.Stam.AbwassertechnischeAnlagen.Add(abw);

            // Each KI becomes its own status object with the same name, so a shaft inspected twice
            // gives two entries.
            foreach (XmlNode ki in node.SelectNodes("KI", nsmgr))
            {
                var iab = new ZObp(ld.Zus) { Objektbezeichnung = name, Anlagentyp = 3 };
                var opt = new ZOpt(iab);
                iab.OptischeInspektion = opt;
                var date = DwaNodes.Date(ki, "KI104", nsmgr);
                if (date.HasValue)
                    opt.Inspektionsdatum = date.Value;
                // KI105 is read through the date reader and stored as the time.
                var time = DwaNodes.Date(ki, "KI105", nsmgr);
                if (time.HasValue)
                    opt.Uhrzeit = time.Value;
                var knoten = new ZKnot(opt);
                opt.Auswahlelement = knoten;

                foreach (XmlNode kz in ki.SelectNodes("KZ", nsmgr))
                {
                    // These fields are assigned directly, so a missing one sets null instead of
                    // keeping a default.
                    var z = new ZZustand(knoten)
                    {
                        InspektionsKode = DwaNodes.Text(kz, "KZ002", nsmgr),
                        Charakterisierung1 = DwaNodes.Text(kz, "KZ003", nsmgr),
                        Charakterisierung2 = DwaNodes.Text(kz, "KZ004", nsmgr),
                        Auswahlelement1Numerisch = DwaNodes.Quantity(kz, "KZ005", nsmgr),
                        Auswahlelement2Numerisch = DwaNodes.Quantity(kz, "KZ006", nsmgr),
                        Fotodatei = DwaNodes.Text(kz, "KZ009", nsmgr),
                        Kommentar = DwaNodes.Text(kz, "KZ014", nsmgr),
                    };
                    // The vertical position is in metres and is set only when KZ001 is present.
                    var depth = DwaNodes.Number(kz, "KZ001", nsmgr);
                    if (depth.HasValue)
                        z.VertikaleLage = depth.Value;
                    var from = DwaNodes.Number(kz, "KZ007", nsmgr);
                    // Clock positions are truncated to whole numbers.
                    if (from.HasValue)
                        z.PositionVon = (int)from.Value;
                    var to = DwaNodes.Number(kz, "KZ008", nsmgr);
                    if (to.HasValue)
                        z.PositionBis = (int)to.Value;
                    knoten.KZustands.Add(z);
                }
                // An inspection is added even when it has no KZ.
                ld.Zus.InspizierteAbwassertechnischeAnlagens.Add(iab);
            }
        }
    }
}
