using System.Linq;
using System.Xml.Linq;
using Isybau2015.Identifikations;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.IsybauStructure;

namespace Isybau2015.Orders {
    public static class FileManager {
        /// <summary>
        /// Writes the orders (Auftrag) of the manager's master-data collectives into an ISYBAU file
        /// that holds those collectives, replacing the orders the file had.
        /// </summary>
        public static void Save(IsybauStructureManager manager, string fileName) {
            var collectives = manager.Identifikation?.Datenkollektive.Stammdatenkollektiv;
            // With no Identifikation, the file is left untouched and not even loaded.
            if (collectives == null)
                return;
            var doc = XDocument.Load(fileName);
            var ns = doc.Root?.Name.Namespace;
            // Element names carry the root's namespace. If the file has no such section, nothing
            // matches and the file is saved unchanged.
            var elements = doc.Root?.Element(ns + nameof(Datenkollektive))?.Elements(ns + nameof(Stammdatenkollektiv)) ?? Enumerable.Empty<XElement>();
            foreach (var element in elements) {
                // A file collective without a Kennung, or with an unknown one, keeps its orders as
                // they are.
                var stamm = collectives.FirstOrDefault(s => s.Kennung == (string)element.Element(ns + nameof(Stammdatenkollektiv.Kennung)));
                if (stamm == null)
                    continue;
                // Old orders are removed first so that saving twice does not duplicate them. The
                // new ones are appended at the end of the element.
                element.Elements(ns + nameof(Auftrag)).Remove();
                element.Add(stamm.Auftrags.Select(a => IsybauXml.Write(nameof(Auftrag), a)));
            }
            doc.Save(fileName);
        }
    }
}
