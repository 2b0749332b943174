/*
 * Wraps an Auftrag record so form fields can bind to plain strings. Each optional field reads as
 * an empty string while its IsSet flag is false. Writing empty or unparsable text clears that flag
 * instead of storing a value. Integer fields are shown with ToString and read back with
 * int.TryParse, and the date is passed through unchanged. Every read and write goes straight to
 * the wrapped record, so the facade holds no copy of its own.
 */
using Isybau2015;
using Isybau2015.Identifikations;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using System;

namespace Inventory.View.Orders.Models
{
    class AuftragFacade
    {
        /// <summary>
        /// Null and empty are treated alike: either one only clears AuftragsbezeichnungIsSet and
        /// leaves the stored text in the record, while any other text is written through.
        /// </summary>
        public string Auftragsbezeichnung
        {
            get
            {
                if (source.AuftragsbezeichnungIsSet)
                    return source.Auftragsbezeichnung;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.Auftragsbezeichnung = value;
                else
                    source.AuftragsbezeichnungIsSet = false;
            }
        }
        public string Auftragsnummer
        {
            get
            {
                if (source.AuftragsnummerIsSet)
                    return source.Auftragsnummer;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.Auftragsnummer = value;
                else
                    source.AuftragsnummerIsSet = false;
            }
        }
        /// <summary>
        /// The text is parsed as an int. For example, "42" stores 42 and reads back as "42", while
        /// "4a" or "" clears the flag, so invalid input reads back as empty.
        /// </summary>
        public string Auftragskennung
        {
            get
            {
                if (source.AuftragskennungIsSet)
                    return source.Auftragskennung.ToString();
                else
                    return "";
            }
            set
            {
                int res;
                if (int.TryParse(value, out res))
                    source.Auftragskennung = res;
                else
                    source.AuftragskennungIsSet = false;
            }
        }
        /// <summary>
        /// The date has no empty state and is read and written directly on the record.
        /// </summary>
        public DateTime Auftragsdatum { get { return source.Auftragsdatum; } set { source.Auftragsdatum = value; } }

        /// <summary>
        /// Works like Auftragskennung: int.TryParse accepts surrounding whitespace, so " 3 " stores
        /// 3.
        /// </summary>
        public string Auftragsart { get
            {
                if (source.AuftragsartIsSet)
                    return source.Auftragsart.ToString();
                else
                    return "";
            }
            set
            {
                int res;
                if (int.TryParse(value, out res))
                    source.Auftragsart = res;
                else
                    source.AuftragsartIsSet = false;
            }
        }
        /// <summary>
        /// Auftragnehmer, Bauueberwachung, Qualitaetsueberwachung and Objektbetreuung follow the
        /// same empty-means-unset rule as Auftragsbezeichnung.
        /// </summary>
        public string Auftragnehmer
        {
            get
            {
                if (source.AuftragnehmerIsSet)
                    return source.Auftragnehmer;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.Auftragnehmer = value;
                else
                    source.AuftragnehmerIsSet = false;
            }
        }
        public string Bauueberwachung
        {
            get
            {
                if (source.BauueberwachungIsSet)
                    return source.Bauueberwachung;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.Bauueberwachung = value;
                else
                    source.BauueberwachungIsSet = false;
            }
        }
        public string Qualitaetsueberwachung
        {
            get
            {
                if (source.QualitaetsueberwachungIsSet)
                    return source.Qualitaetsueberwachung;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.Qualitaetsueberwachung = value;
                else
                    source.QualitaetsueberwachungIsSet = false;
            }
        }
        public string Objektbetreuung
        {
            get
            {
                if (source.ObjektbetreuungIsSet)
                    return source.Objektbetreuung;
                else
                    return "";
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    source.Objektbetreuung = value;
                else
                    source.ObjektbetreuungIsSet = false;
            }
        }

        /// <summary>
        /// The wrapped record. Callers can keep using it after editing through the facade, because
        /// every property changes it in place.
        /// </summary>
        public Auftrag source { get; private set; }

        /// <summary>
        /// src must not be null, since every property dereferences it.
        /// </summary>
        public AuftragFacade(Auftrag src)
        {
            source = src;
        }
    }
}
