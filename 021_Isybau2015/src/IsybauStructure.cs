using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Isybau2015.Identifikations;
using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Kennungens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knotens.Inspektionsdaten;
using Isybau2015.IsybauStructure.IsybauStructureManagers;
using InspektionKnoten = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions.Knoten;
using InspektionLage = Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.Lage;

namespace Isybau2015.IsybauStructure {
    /// <summary> Which data groups of a file are (to be) loaded. </summary>
    public class IsybauFileDataGroups {
        public bool LoadStammData { get; set; }
        public bool LoadZusData { get; set; }
    }

    /// <summary> A status (inspection) entered for a shaft. </summary>
    public class ShaftStatusData {
        public AbwassertechnischeAnlagen Shaft { get; set; }
        public string Comment { get; set; }
        public string PhotoFileName { get; set; }
        public DateTime DateTime { get; set; }
    }

    public static class FileLoadConfirm {
        /// <summary> Asks the user whether to load the file with the data groups it holds. </summary>
        public static bool LoadFile(string fileName, IsybauFileDataGroups groups) {
            var text = $"Load {Path.GetFileName(fileName)}?\n"
                + $"Stammdaten: {(groups.LoadStammData ? "Ja" : "Nein")}\n"
                + $"Zustandsdaten: {(groups.LoadZusData ? "Ja" : "Nein")}";
            return MessageBox.Show(text, "Isybau", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }

    /// <summary>
    /// One project made of several ISYBAU files: the collectives of each file are merged by their
    /// Kennung into one Identifikation, master data and condition data as the file's groups say.
    /// </summary>
    public class IsybauStructureManager {
        public List<IsybauStructureManagers.File> Files { get; } = new List<IsybauStructureManagers.File>();
        public Identifikation Identifikation { get; private set; }
        /// <summary> Set by the order editors; the orders are saved when it is set. </summary>
        public bool OrderDataChanged { get; set; }

        public static IsybauFileDataGroups GetAllGroupsData(Identifikation id) {
            return new IsybauFileDataGroups {
                LoadStammData = id.Datenkollektive?.Stammdatenkollektiv.Count > 0,
                LoadZusData = id.Datenkollektive?.Zustandsdatenkollektiv.Count > 0,
            };
        }

        public bool IsFileLoaded(string fileName) {
            var full = Path.GetFullPath(fileName);
            return Files.Any(f => string.Equals(f.FullFileName, full, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Merges the chosen groups of a loaded file. A file loaded twice raises IsybauException;
        /// a master-data object whose name is already in its collective raises
        /// IsybauDuplicatedObjectException, and then nothing of the file is taken.
        /// </summary>
        public void LoadFile(string fileName, Identifikation id, IsybauFileDataGroups groups) {
            if (IsFileLoaded(fileName))
                throw new IsybauException($"File {fileName} is already loaded.");
            Merge(id, groups);
            Files.Add(new IsybauStructureManagers.File(Path.GetFullPath(fileName)));
        }

        /// <summary> Merges the master data of an Identifikation that comes from no file. </summary>
        public void LoadStammData(Identifikation id) {
            Merge(id, new IsybauFileDataGroups { LoadStammData = true });
        }

        void Merge(Identifikation id, IsybauFileDataGroups groups) {
            var source = id.Datenkollektive;
            if (groups.LoadStammData)
                foreach (var stamm in source.Stammdatenkollektiv) {
                    var existing = Identifikation?.Datenkollektive.Stammdatenkollektiv.FirstOrDefault(s => s.Kennung == stamm.Kennung);
                    var names = new HashSet<string>(existing?.AbwassertechnischeAnlagen.Select(a => a.Objektbezeichnung) ?? new string[0]);
                    var duplicate = stamm.AbwassertechnischeAnlagen.FirstOrDefault(a => !names.Add(a.Objektbezeichnung));
                    if (duplicate != null)
                        throw new IsybauDuplicatedObjectException($"Object {duplicate.Objektbezeichnung} is already in {stamm.Kennung}.");
                }

            if (Identifikation == null) {
                Identifikation = new Identifikation();
                var target = Identifikation.Datenkollektive;
                target.Datenstatus = source.Datenstatus;
                target.Erstellungsdatum = source.Erstellungsdatum;
                target.Kommentar = source.Kommentar;
            }
            if (Identifikation.Admindaten == null && id.Admindaten != null) {
                id.Admindaten.Parent = Identifikation;
                Identifikation.Admindaten = id.Admindaten;
            }

            var merged = Identifikation.Datenkollektive;
            if (groups.LoadStammData)
                foreach (var stamm in source.Stammdatenkollektiv) {
                    var existing = merged.Stammdatenkollektiv.FirstOrDefault(s => s.Kennung == stamm.Kennung);
                    if (existing == null)
                        AddCollective(stamm, merged.Stammdatenkollektiv, source);
                    else {
                        Move(stamm.AbwassertechnischeAnlagen, existing.AbwassertechnischeAnlagen, existing, (a, p) => a.Parent = p);
                        Move(stamm.Auftrags, existing.Auftrags, existing, (a, p) => a.Parent = p);
                    }
                }
            if (groups.LoadZusData)
                foreach (var zus in source.Zustandsdatenkollektiv) {
                    var existing = merged.Zustandsdatenkollektiv.FirstOrDefault(s => s.Kennung == zus.Kennung);
                    if (existing == null)
                        AddCollective(zus, merged.Zustandsdatenkollektiv, source);
                    else {
                        Move(zus.InspizierteAbwassertechnischeAnlagens, existing.InspizierteAbwassertechnischeAnlagens, existing, (a, p) => a.Parent = p);
                        Move(zus.Films, existing.Films, existing, (a, p) => a.Parent = p);
                    }
                }
        }

        static void Move<T, TParent>(List<T> from, List<T> to, TParent parent, Action<T, TParent> setParent) {
            foreach (var item in from) {
                setParent(item, parent);
                to.Add(item);
            }
        }

        /// <summary> Moves a whole collective over, with its entry in Kennungen. </summary>
        void AddCollective<T>(T collective, List<T> to, Datenkollektive source) where T : IsybauObject<Datenkollektive> {
            var merged = Identifikation.Datenkollektive;
            collective.Parent = merged;
            to.Add(collective);
            var kennung = (collective as Stammdatenkollektiv)?.Kennung ?? (collective as Zustandsdatenkollektiv)?.Kennung;
            var entry = source.Kennungen?.Kollektiv.FirstOrDefault(k => k.Kennung == kennung);
            if (entry == null)
                return;
            if (merged.Kennungen == null)
                merged.Kennungen = new Kennungen(merged);
            entry.Parent = merged.Kennungen;
            merged.Kennungen.Kollektiv.Add(entry);
        }

        /// <summary>
        /// Adds one shaft inspection per status to the first condition-data collective (made as
        /// "ZUS01" when there is none): object name, street and place of the shaft, date and time,
        /// the comment as remark and the photo as the file of a state entry.
        /// </summary>
        public void CreateShaftStatuses(List<ShaftStatusData> statuses) {
            if (statuses.Count == 0)
                return;
            if (Identifikation == null)
                Identifikation = new Identifikation();
            var zus = Identifikation.Datenkollektive.Zustandsdatenkollektiv.FirstOrDefault() ?? Identifikation.AddStatusData("ZUS01");
            foreach (var status in statuses) {
                var insp = new InspizierteAbwassertechnischeAnlagen(zus) {
                    Objektbezeichnung = status.Shaft.Objektbezeichnung,
                    Anlagentyp = 3,
                };
                if (status.Shaft.Lage != null)
                    insp.Lage = new InspektionLage(insp) { Strassenname = status.Shaft.Lage.Strassenname, Ortsteilname = status.Shaft.Lage.Ortsteilname };
                var opt = new OptischeInspektion(insp) {
                    Inspektionsdatum = status.DateTime.Date,
                    Uhrzeit = status.DateTime,
                };
                if (!string.IsNullOrEmpty(status.Comment))
                    opt.Bemerkung = status.Comment;
                var knoten = new InspektionKnoten(opt);
                if (!string.IsNullOrEmpty(status.PhotoFileName))
                    knoten.KZustands.Add(new KZustand(knoten) { Fotodatei = status.PhotoFileName });
                opt.Auswahlelement = knoten;
                insp.OptischeInspektion = opt;
                zus.InspizierteAbwassertechnischeAnlagens.Add(insp);
            }
        }
    }
}

namespace Isybau2015.IsybauStructure.IsybauStructureManagers {
    /// <summary> A file loaded into the project. </summary>
    public class File {
        public string FullFileName { get; }
        public string FileName => Path.GetFileName(FullFileName);

        public File(string fullFileName) {
            FullFileName = fullFileName;
        }
    }
}
