using System.Xml;
using SObp = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen;
using SK = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante;
using SProf = Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Profil;
using ZObp = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen;
using ZOpt = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektion;
using ZStrang = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung;
using ZGrund = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.RGrunddaten;
using ZZustand = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustand;

namespace Inventory.Model.DWA
{
    /// <summary>
    /// Takes one DWA-M 150 pipe record (HG) into the master data (an edge object with its profile)
    /// and each of its inspections (HI, with their conditions HZ) into the status data.
    /// Fields read: HG001 name, HG003 upper node, HG004 lower node, HG302 use of the sewer (text,
    /// see EntwaesserungParser), HG304 material, HG306 profile width and HG307 height (mm), HG310
    /// length (m); HI101 inspection direction (O/U), HI104 date, HI105 time, HI116 video file (the
    /// film); HZ001 station, HZ002 code, HZ003/HZ004 characterisations, HZ005/HZ006
    /// quantifications, HZ007/HZ008 position from/to (clock), HZ009 photo file, HZ014 comment.
    /// </summary>
    static class PipeDwaLoader
    {
        public static void LoadPipe(XmlNode node, XmlNamespaceManager nsmgr, LoaderData ld, FilmManager filmMgr)
        {
            string name = DwaNodes.Text(node, "HG001", nsmgr);
            var abw = new SObp(ld.Stam) { Objektbezeichnung = name, Objektart = (int)Isybau2015.E_AbwassertechnischeAnlage.KANTE };
            var use = DwaNodes.Text(node, "HG302", nsmgr);
            // Without HG302 the Entwaesserungsart keeps its default.
            if (use != null)
                abw.Entwaesserungsart = EntwaesserungParser.ParseFromDwa(use);

            var kante = new SK(abw);
            kante.KnotenZulauf = DwaNodes.Text(node, "HG003", nsmgr);
            kante.KnotenAblauf = DwaNodes.Text(node, "HG004", nsmgr);
            kante.Material = DwaNodes.Text(node, "HG304", nsmgr);
            var length = DwaNodes.Number(node, "HG310", nsmgr);
            if (length.HasValue)
                kante.Laenge = length.Value;
            var width = DwaNodes.Number(node, "HG306", nsmgr);
            var height = DwaNodes.Number(node, "HG307", nsmgr);
            // The profile is always created, even when both width and height are missing.
            kante.Profil = new SProf(kante);
            if (width.HasValue)
                kante.Profil.Profilbreite = (int)width.Value;
            if (height.HasValue)
                kante.Profil.Profilhoehe = (int)height.Value;
            abw.Auswahlelement = kante;
            ld.Stam.AbwassertechnischeAnlagen.Add(abw);

            // Each HI becomes its own status object with the same name. A pipe inspected twice
            // gives two entries.
            foreach (XmlNode hi in node.SelectNodes("HI", nsmgr))
            {
                var iab = new ZObp(ld.Zus) { Objektbezeichnung = name, Anlagentyp = 1 };
                var opt = new ZOpt(iab);
                iab.OptischeInspektion = opt;
                var date = DwaNodes.Date(hi, "HI104", nsmgr);
                if (date.HasValue)
                    opt.Inspektionsdatum = date.Value;
                // HI105 is read through the date reader and stored as the time.
                var time = DwaNodes.Date(hi, "HI105", nsmgr);
                if (time.HasValue)
                    opt.Uhrzeit = time.Value;

                var rl = new ZStrang(opt) { Inspektionsrichtung = DwaNodes.Text(hi, "HI101", nsmgr) };
                opt.Auswahlelement = rl;
                // The node names come from the master record (HG003/HG004) whatever the inspection
                // direction.
                rl.RGrunddaten = new ZGrund(rl) { KnotenZulauf = kante.KnotenZulauf, KnotenAblauf = kante.KnotenAblauf };
                // Material, width and height are copied only when present, so their defaults stay
                // otherwise.
                if (kante.Material != null)
                    rl.RGrunddaten.Material = kante.Material;
                if (width.HasValue)
                    rl.RGrunddaten.Profilbreite = (int)width.Value;
                if (height.HasValue)
                    rl.RGrunddaten.Profilhoehe = (int)height.Value;

                foreach (XmlNode hz in hi.SelectNodes("HZ", nsmgr))
                {
                    var rz = new ZZustand(rl) { InspektionsKode = DwaNodes.Text(hz, "HZ002", nsmgr) };
                    var station = DwaNodes.Number(hz, "HZ001", nsmgr);
                    if (station.HasValue)
                        rz.Station = station.Value;
                    var ch1 = DwaNodes.Text(hz, "HZ003", nsmgr);
                    // HZ003 is set only when present, while HZ004, HZ009 and HZ014 are assigned
                    // even when missing (null).
                    if (ch1 != null)
                        rz.Charakterisierung1 = ch1;
                    rz.Charakterisierung2 = DwaNodes.Text(hz, "HZ004", nsmgr);
                    rz.Auswahlelement1Numerisch = DwaNodes.Quantity(hz, "HZ005", nsmgr);
                    rz.Auswahlelement2Numerisch = DwaNodes.Quantity(hz, "HZ006", nsmgr);
                    var from = DwaNodes.Number(hz, "HZ007", nsmgr);
                    // Clock positions are truncated to whole numbers.
                    if (from.HasValue)
                        rz.PositionVon = (int)from.Value;
                    var to = DwaNodes.Number(hz, "HZ008", nsmgr);
                    if (to.HasValue)
                        rz.PositionBis = (int)to.Value;
                    rz.Fotodatei = DwaNodes.Text(hz, "HZ009", nsmgr);
                    rz.Kommentar = DwaNodes.Text(hz, "HZ014", nsmgr);
                    rl.RZustands.Add(rz);
                }
                // An inspection is added even when it has no HZ.
                ld.Zus.InspizierteAbwassertechnischeAnlagens.Add(iab);

                // The film is registered only when HI116 is present, and only after the status
                // object is in the collective.
                var film = DwaNodes.Text(hi, "HI116", nsmgr);
                if (film != null)
                    filmMgr.AddStatus(film, iab);
            }
        }
    }
}
