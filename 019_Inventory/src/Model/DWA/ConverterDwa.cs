/*
 * Builds an ISYBAU Identifikation from a loaded DWA document. FromDwa first strips namespaces from
 * the document in place and checks that the root is DATA with an HG child. It then creates one
 * main-data collective and one status-data collective and hands them, wrapped in a LoaderData, to
 * the pipe loader for each HG element and to the shaft loader for each KG element. Duplicate
 * status entries are then processed, films are generated from the names gathered during loading,
 * and InsertRequiredFiledsFor_IBE fills the remaining mandatory fields with fixed values. Errors
 * surface as XmlException or DwaFormatException, which ConvertManager reports to the user.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Isybau2015;
using MyLog;

namespace Inventory.Model.DWA
{
    public class ConverterDwa
	{
        /// <summary>
        /// Static and shared by all calls; FromDwa resets it to an empty value before registering
        /// it in the namespace manager.
        /// </summary>
        private static string ns = "ns";
		public static Identifikation FromDwa(XmlDocument doc)
		{
		    // Clearing the root attributes drops its namespace declarations, but the elements keep
		    // their namespace; a document in one is therefore read again with bare element names,
		    // so the "HG" and "KG" lookups below and the loaders' field lookups match by bare name.
		    if (doc.DocumentElement != null)
		    {
				// Removes every root attribute, not only the namespace declarations.
				doc.DocumentElement.Attributes?.RemoveAll();
				if (doc.DocumentElement.NamespaceURI.Length > 0)
				{
					var plain = XDocument.Parse(doc.OuterXml);
					plain.Descendants().Attributes().Where(a => a.IsNamespaceDeclaration).Remove();
					foreach (var element in plain.Descendants())
						element.Name = element.Name.LocalName;
					// LoadXml replaces the content of the caller's XmlDocument, so after this call
					// the caller holds the rewritten document without namespaces.
					doc.LoadXml(plain.ToString());
				}
		    }
            MyTraceSource.Information("Dwa to isybau convert start.");
			// AddDefaultAdminData fills the admin section here, but InsertRequiredFiledsFor_IBE
			// later replaces id.Admindaten with a new object.
			Identifikation id = new Identifikation();
			//add required admin data
			id.AddDefaultAdminData();

            // Every pipe and shaft from the file goes into these two collectives, keyed STA01 and
            // ZUS01.
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektiv  stam1 = id.AddMainData("STA01");
		    Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektiv zus1 = id.AddStatusData("ZUS01");

            // Collects film names during pipe loading. It is passed only to PipeDwaLoader and is
            // turned into Film entries after all elements are loaded.
            FilmManager filmMgr = new FilmManager();

            // The manager shares the document's name table and is handed to every loader for its
            // node lookups.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
			ns = "";
            nsmgr.AddNamespace(ns,doc.DocumentElement.NamespaceURI);

			if (doc.DocumentElement == null)
			{
                MyTraceSource.Error("Loaded file has invalid xml!");
				throw new XmlException("Loaded file is has invalid xml!");
			}
		    // A DATA root with only KG children fails this check because an HG child is required;
		    // ConvertManager reports such a file as not being a DWA file.
		    if (doc.DocumentElement.Name != "DATA" || doc.DocumentElement["HG"] == null)
		    {
                MyTraceSource.Error("Selected DWA file is in invalid format!");
		        throw new DwaFormatException("Invalid DWA file!");
		    }

		    LoaderData ld = new LoaderData(stam1,zus1);

		    // SelectNodes with a bare name matches only direct children of the root, so nested HG
		    // or KG elements are not loaded.
		    XmlNodeList pipeNodes = doc.DocumentElement.SelectNodes("HG", nsmgr);
			foreach (XmlNode node in pipeNodes)
		    {
		        PipeDwaLoader.LoadPipe(node, nsmgr, ld, filmMgr);
			}
            XmlNodeList shaftNodes = doc.DocumentElement.SelectNodes("KG", nsmgr);
			foreach (XmlNode node in shaftNodes)
            {
		        ShaftDwaLoader.LoadShaft(node, nsmgr,ld);
			}
		    // Runs once all elements are loaded; films are generated only afterwards, from the
		    // names gathered during loading.
		    ZustandDuplicateManager.Process(id);
            filmMgr.GenerateFilms(id);

            // Runs last, so it overwrites loader values for the fields it sets unconditionally,
            // while fields guarded by IsSet, null or blank checks keep their loaded values.
            InsertRequiredFiledsFor_IBE(id);
			return id;
		}

		/// <summary>
		/// Gives mandatory ISYBAU fields fixed values across admin data, collective flags, main
		/// data and inspections. Some assignments always overwrite; others only fill a value that
		/// is missing, unset or blank.
		/// </summary>
		private static void InsertRequiredFiledsFor_IBE(Identifikation id)
		{
			//liegenschaft
            id.Admindaten = new Isybau2015.Identifikations.Admindaten(id);
            id.Admindaten.Liegenschaft = new Isybau2015.Identifikations.Admindatens.Liegenschaft(id.Admindaten);
            Isybau2015.Identifikations.Admindatens.Liegenschaft liegenschaft = id.Admindaten.Liegenschaft;
            liegenschaft.Liegenschaftsnummer = "123";
            liegenschaft.Liegenschaftsbezeichnung = "123";
            liegenschaft.LiegenschaftsPLZ = "0";
            liegenschaft.Liegenschaftsort = " ";
            liegenschaft.Objektnummer = "123";
            liegenschaft.Liegenschaftsbezeichnung = "TALNORIO";
            //verw
            id.Admindaten.Verwaltung = new Isybau2015.Identifikations.Admindatens.Verwaltung( id.Admindaten);
            Isybau2015.Identifikations.Admindatens.Verwaltung verw = id.Admindaten.Verwaltung;
            verw.Zustaendigkeit = (int) E_Zustaendigkeit.ABWASSERBETRIEB;

            //datenkollektive
            id.Datenkollektive.Datenstatus = 1;
            // Set to the current local time on every run, so two conversions of the same file
            // differ in this field.
            id.Datenkollektive.Erstellungsdatum =  DateTime.Now;
            id.Datenkollektive.Kommentar = "ISYBAU 2013";
            // Clears the flags in each Kennungen entry according to its kind; the Film flag set by
            // GenerateFilms is left as it is.
            foreach (Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektiv koll in id.Datenkollektive.Kennungen.Kollektiv)
            {
                Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektivs.Stammdaten  sd = koll.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektivs.Stammdaten;
                Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektivs.Zustandsdaten zd = koll.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektivs.Zustandsdaten;
                if (sd != null)
                {
                    sd.Bautechnik = false;
                    sd.Geometrie = false;
                    sd.Sanierung = false;
                    sd.Umfeld = false;
                }
                if (zd != null)
                {
                    zd.Dichtheit = false;
                }
            }

            foreach (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektiv stam in id.Datenkollektive.Stammdatenkollektiv)
            {
                stam.Beschreibung = "Typ K";
                foreach (Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagen abw in  stam.AbwassertechnischeAnlagen)
                {
                    abw.Status = 0;
					// Blank or whitespace drainage types become null and then KM. For example, "
					// " trims to empty and ends as KM, while KS is kept.
					if (string.IsNullOrEmpty(abw.Entwaesserungsart?.Trim()))
						abw.Entwaesserungsart = null;
					abw.Entwaesserungsart = abw.Entwaesserungsart ?? "KM";

					// Objektart values other than KANTE and KNOTEN skip these type-specific
					// defaults but still get Lage and Umweltparameter below.
					switch (abw.Objektart)
					{
						case (int)E_AbwassertechnischeAnlage.KANTE:
							{
                                Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante kante = ( abw.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante );
							    kante.KantenTyp = (int)E_KantenTyp.KANTE;
							    kante.KnotenZulaufTyp = (int)E_Knotentyp.ALLGEMEIN;
							    kante.KnotenAblaufTyp = (int)E_Knotentyp.ALLGEMEIN;

							    Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Profil profil = kante.Profil;
								profil.SonderprofilVorhanden = false;
							    profil.Profilart = (int)E_ProfilartStandard.GESCHLOSSEN_KREISPROFIL;

								// A Haltung is created only when the edge has none, and it takes
								// its pipe length from the edge length; an existing Haltung keeps
								// its own values.
								if (kante.Auswahlelement == null)
								{
                                    kante.Auswahlelement = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltung(kante);
                                    Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltung haltung = (kante.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltung);
                                    haltung.Rohrlaenge = kante.Laenge;
									haltung.Auskleidung = (int)E_Auskleidung.UNBEKANNT;
								}
								break;
							}
						case (int)E_AbwassertechnischeAnlage.KNOTEN:
							{
                                Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten knoten = (abw.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knoten );
								knoten.KnotenTyp = (int)E_Knotentyp.ALLGEMEIN;

								if (knoten.Auswahlelement == null)
								{
                                    knoten.Auswahlelement = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schacht (knoten);
								}
                                // If the node's existing element is not a Schacht, the cast yields
                                // null and the build-up step is skipped.
                                var sch2 = knoten.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schacht;
								if (sch2 != null)
								{
                                    Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schacht sch =  sch2 ;
                                    Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Aufbau aufb = sch2.Aufbau;
									// A missing build-up gets length 1.0 and material B; an
									// existing one is kept unchanged.
									if(aufb == null)
									{
                                        aufb = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts.Aufbau(sch2);
										aufb.LaengeAufbau = 1.0;
										aufb.MaterialAufbau = "B";
									}
                                    sch.Aufbau = aufb;
								}
							    break;
							}
					}

                    // Lage is created only when missing, but Ortsteilname is overwritten in every
                    // case, as is Abwasserart below.
                    if (abw.Lage == null)
						abw.Lage = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Lage(abw);
					abw.Lage.Ortsteilname = "ort";
                    abw.Lage.LageOberflaeche = abw.Lage.LageOberflaeche;
                    if (abw.Umweltparameter == null)
				        abw.Umweltparameter = new Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Umweltparameter(abw);
				    abw.Umweltparameter.Abwasserart = (int) E_Abwasserart.UNBEKANNT;
                }
            }

            foreach (Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektiv zust in id.Datenkollektive.Zustandsdatenkollektiv)
            {
                foreach (Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagen insp in  zust.InspizierteAbwassertechnischeAnlagens)
                {
                    // Street and district names are always overwritten, even on a Lage the loader
                    // already filled.
                    if (insp.Lage == null)
                        insp.Lage = new Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.Lage(insp);
                    insp.Lage.Strassenname = "Strasse";
                    insp.Lage.Ortsteilname = "Ort";
                    if (insp.OptischeInspektion != null)
                    {
                        Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektion opt = insp.OptischeInspektion;
                        opt.Auftragskennung = (int) E_Auftragskennung.WERTERHALTUNG;
                        // Date and time are set to the current time only when the loader left them
                        // unset; the other inspection fields are overwritten.
                        if (!opt.InspektionsdatumIsSet)
                            opt.Inspektionsdatum =  DateTime.Now;
                        opt.Inspektionsverfahren = (int) E_Inspektionsverfahren.UNBEKANNT;
                        opt.NameUntersucher = "Herr";
                        if (!opt.UhrzeitIsSet)
                            opt.Uhrzeit =  DateTime.Now;

                        opt.Wetter = (int) E_Wetter.TROCKEN;
                        opt.Reinigung = true;
                        opt.Wasserhaltung = (int)E_Wasserhaltung.UNBEKANNT;

                        Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung rl =
                            opt.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitung;
                        // Only inspections whose element is a Rohrleitung get these pipe defaults.
                        if (rl != null)
                        {
                            rl.Rohrleitungstyp = (int) E_KantenTyp.KANTE;
                            rl.BezugspunktLage = (int) E_BezugspunktLage.ANFANG;
                            rl.Inspektionsart = (int) E_Inspektionsart.NORMKAMERA;
                            rl.ArtVideoreferenz = (int) E_ArtVideoreferenz.UMWELTLABORINDEX;

                            Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.RGrunddaten grd = rl.RGrunddaten;
                            grd.KnotenZulaufTyp = (int) E_Knotentyp.ALLGEMEIN;
                            grd.KnotenAblaufTyp = (int)E_Knotentyp.ALLGEMEIN;
                            grd.HerkunftProfilmasse = (int) E_HerkunftProfilmasse.AUS_QUERSCHNITTHOEHEN;
                            grd.Profilart = (int) E_ProfilartStandard.GESCHLOSSEN_KREISPROFIL;
                            grd.HerkunftMaterial = (int) E_HerkunftMaterial.AUS_EVTL_KAT;
                            grd.ArtAuskleidung = (int) E_Auskleidung.UNBEKANNT;
                            grd.Kanalart = "KM";

                            // Each condition record gets XP only when no first characterization
                            // was loaded, while Verbindung is set to false on every record.
                            foreach (Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Rohrleitungs.Inspektionsdaten.RZustand rz in rl.RZustands)
                            {
                                if (!rz.Charakterisierung1IsSet)
                                    rz.Charakterisierung1 ="XP";
                                rz.Verbindung = false;
                            }
                        }
                    }
                }
            }
        }
	}
}
