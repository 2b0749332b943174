using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.IsybauStructure;
using Isybau2015.Ownerships;

namespace Isybau2015.Identifikations {
    /// <summary> Owner of each object, by object name (Objektbezeichnung). </summary>
    public class Owners {
        internal readonly Dictionary<string, OwnershipType> ByObject = new Dictionary<string, OwnershipType>();

        /// <summary> The object's ownership, null when the object has no owner. </summary>
        public OwnershipType? GetOwnership(AbwassertechnischeAnlagen obj) {
            if (obj?.Objektbezeichnung != null && ByObject.TryGetValue(obj.Objektbezeichnung, out var owner))
                return owner;
            return null;
        }
    }
}

namespace Isybau2015.Ownerships {
    public struct OwnershipType {
        public string Owner { get; set; }
    }

    public static class OwnershipManager {
        /// <summary> The ownership file lies beside the program: one "Objektbezeichnung;Owner" per line. </summary>
        internal static string OwnershipFile => Path.Combine(Path.GetDirectoryName(typeof(OwnershipManager).Assembly.Location), "Ownerships.csv");

        /// <summary>
        /// Replaces the owners of the manager's data by those of the ownership file. Returns false
        /// (and changes nothing) when no data is loaded or the file does not exist.
        /// </summary>
        public static bool LoadNew(IsybauStructureManager manager) {
            var file = OwnershipFile;
            if (manager.Identifikation == null || !File.Exists(file))
                return false;
            var owners = manager.Identifikation.Owners.ByObject;
            owners.Clear();
            foreach (var line in File.ReadAllLines(file)) {
                var parts = line.Split(';');
                if (parts.Length < 2 || string.IsNullOrWhiteSpace(parts[0]))
                    continue;
                owners[parts[0].Trim()] = new OwnershipType { Owner = parts[1].Trim() };
            }
            return true;
        }
    }
}
