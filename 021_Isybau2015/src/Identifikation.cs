using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Isybau2015.Identifikations;
using Isybau2015.Identifikations.Admindatens;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Kennungens;
using Isybau2015.Identifikations.Datenkollektives.Kennungens.Kollektivs;

namespace Isybau2015 {
    /// <summary>
    /// Root of an ISYBAU exchange file: administrative data and the data collectives.
    /// Owners are side data (OwnershipManager) and are not part of the file.
    /// </summary>
    public class Identifikation : IsybauObject {
        /// <summary> Version of the exchange format the file is written in (2013-02 for a new one). </summary>
        public string Version { get => Get<string>(); set => Set(value); }
        public Admindaten Admindaten { get => Get<Admindaten>(); set => Set(value); }
        public Datenkollektive Datenkollektive { get => Get<Datenkollektive>(); set => Set(value); }
        public Owners Owners { get; } = new Owners();

        public Identifikation() {
            Version = "2013-02";
            Datenkollektive = new Datenkollektive(this);
        }

        /// <summary> Administrative data with an empty property and administration part. </summary>
        public void AddDefaultAdminData() {
            Admindaten = new Admindaten(this);
            Admindaten.Liegenschaft = new Liegenschaft(Admindaten);
            Admindaten.Verwaltung = new Verwaltung(Admindaten);
        }

        /// <summary> Adds a master-data collective and its entry in Kennungen. </summary>
        public Stammdatenkollektiv AddMainData(string kennung) {
            var stamm = new Stammdatenkollektiv(Datenkollektive) { Kennung = kennung };
            Datenkollektive.Stammdatenkollektiv.Add(stamm);
            AddKollektiv(kennung, 1, k => new Stammdaten(k));
            return stamm;
        }

        /// <summary> Adds a condition-data collective and its entry in Kennungen. </summary>
        public Zustandsdatenkollektiv AddStatusData(string kennung) {
            var zus = new Zustandsdatenkollektiv(Datenkollektive) { Kennung = kennung };
            Datenkollektive.Zustandsdatenkollektiv.Add(zus);
            AddKollektiv(kennung, 2, k => new Zustandsdaten(k));
            return zus;
        }

        void AddKollektiv(string kennung, int kollektivart, Func<Kollektiv, object> kind) {
            if (Datenkollektive.Kennungen == null)
                Datenkollektive.Kennungen = new Kennungen(Datenkollektive);
            var koll = new Kollektiv(Datenkollektive.Kennungen) { Kennung = kennung, Kollektivart = kollektivart };
            koll.Auswahlelement = kind(koll);
            Datenkollektive.Kennungen.Kollektiv.Add(koll);
        }
    }

    public static class IsybauLoader {
        /// <summary>
        /// Reads an ISYBAU XML file (UTF-8 or ISO-8859-1, as its declaration says). Elements the
        /// model does not hold are skipped. A file that is no XML, has another root than
        /// Identifikation or a value of the wrong kind raises IsybauFileFormatException.
        /// </summary>
        public static Identifikation LoadFromXMLFile(string fileName) {
            XDocument doc;
            try {
                doc = XDocument.Load(fileName);
            }
            catch (XmlException ex) {
                throw new IsybauFileFormatException($"File {fileName} is no XML file: {ex.Message}", ex);
            }
            if (doc.Root.Name.LocalName != nameof(Identifikation))
                throw new IsybauFileFormatException($"File {fileName} is no ISYBAU file (root <{doc.Root.Name.LocalName}>).");
            var id = new Identifikation();
            IsybauXml.Read(doc.Root, id);
            return id;
        }
    }

    public static class IsybauSave {
        /// <summary>
        /// Writes the Identifikation as ISYBAU XML. addMCrLF ends lines with CR LF (else LF),
        /// indentXml indents the elements; mainData and statusData choose which collectives are written.
        /// </summary>
        public static void SaveToXMLFile(string fileName, Identifikation id, bool addMCrLF, bool indentXml, bool mainData = true, bool statusData = true) {
            var root = IsybauXml.Write(nameof(Identifikation), id, part =>
                (mainData || !(part is Stammdatenkollektiv || part is Kollektiv k && k.Kollektivart == 1))
                && (statusData || !(part is Zustandsdatenkollektiv || part is Kollektiv z && z.Kollektivart == 2)));
            var settings = new XmlWriterSettings {
                Indent = indentXml,
                NewLineChars = addMCrLF ? "\r\n" : "\n",
                NewLineHandling = NewLineHandling.Replace,
                Encoding = new UTF8Encoding(false),
            };
            using (var writer = XmlWriter.Create(fileName, settings))
                new XDocument(root).Save(writer);
        }
    }

    public static class GlobalData {
        /// <summary> Parses a number written with a decimal point or a decimal comma. </summary>
        public static double ParseDouble(string text) {
            return double.Parse(text.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
