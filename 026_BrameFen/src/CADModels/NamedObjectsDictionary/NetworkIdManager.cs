/*
 * Keeps a network id counter in memory and stores it in the drawing's named objects dictionary. It
 * also provides the base types that map plugin data onto nested DBDictionary entries.
 * NetworkIdManager holds the shared counter. NetworkIdManagerNod reads the counter from an Xrecord
 * on load and writes it back on save, so loading should come before ids are handed out and saving
 * should follow. SectionNOD models a tree of named sections whose database dictionaries are
 * created lazily, parents first, the first time a section's dictionary id is requested.
 * NodLayoutBase fixes the pipe and shaft operations a layout store must provide.
 */
using CadPlugin.Common;
using CadPlugin;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace BrameFen.CADModels.NamedObjectsDictionary {
    /// <summary>
    /// Plain data holder for a network; Id can only be assigned through the two-argument
    /// constructor, while the parameterless one leaves it 0.
    /// </summary>
    public class NetworkData {
        public int Id { get; private set; }
        public string Name { get; set; }
        public int AxisIndex { get; set; }

        public NetworkData() { }

        public NetworkData(int id, string name) {
            this.Id = id;
            this.Name = name;
        }
    }

    /// <summary>
    /// Network id counter reached through Instance, which creates the shared object on first
    /// access.
    /// </summary>
    class NetworkIdManager {
        public static NetworkIdManager Instance {
            get {
                if (_instance == null)
                    _instance = new NetworkIdManager();
                return _instance;
            }
        }

        public int LastId { get; private set; }

        public void SetLastId(int id) {
            this.LastId = id;
        }

        /// <summary>
        /// Postfix increment: returns the current value, then advances it, so with LastId 5 the
        /// caller gets 5 and LastId becomes 6.
        /// </summary>
        public int GetNewId() {
            return LastId++;
        }

        static NetworkIdManager _instance;

        public NetworkIdManager() { }
    }

    /// <summary>
    /// Layout store bound to one document and one dictionary; element ids are kept as decimal
    /// string keys, so "42" maps to 42, and a non-numeric key makes Int32.Parse throw.
    /// </summary>
    abstract class NodLayoutBase : INodLayout {
        public static readonly string LayoutDataEntry = "DwgData";

        protected Document doc;
        protected ObjectId layoutNodDic { get; set; }
        public static string PipesLayoutNodEntry { get; } = "Pipes";
        public static string ShaftsLayoutNodEntry { get; } = "Shafts";

        protected NodLayoutBase(Document d, ObjectId layoutDic) {
            this.doc = d;

            layoutNodDic = layoutDic;
        }

        public static int ParseElementId(string dbDicKey) => Int32.Parse(dbDicKey);
        public static string ElementIdToString(int id) => id.ToString();

        public abstract void SavePipe(BrameFen.CADModels.Layouts.Entities.PipeEntity pipe);
        public abstract void SaveShaft(BrameFen.CADModels.Layouts.Entities.ShaftEntity shaft);
        public abstract void LoadPipe(BrameFen.CADModels.Layouts.Entities.PipeEntity pipe);
        public abstract void LoadShaft(BrameFen.CADModels.Layouts.Entities.ShaftEntity shaft);
        public abstract IEnumerable<int> GetAllPipeIds();
        public abstract IEnumerable<int> GetAllShaftIds();
        public abstract void DeleteLayout();
        public abstract void DeletePipes(params BrameFen.CADModels.Layouts.Entities.PipeEntity[] pipe);
        public abstract void DeleteShafts(params BrameFen.CADModels.Layouts.Entities.ShaftEntity[] shaft);

        public abstract void SavePipes(IEnumerable<BrameFen.CADModels.Layouts.Entities.PipeEntity> pipes);
        public abstract void SaveShafts(IEnumerable<BrameFen.CADModels.Layouts.Entities.ShaftEntity> shafts);
    }

    /// <summary>
    /// Node in a tree of named sections, each backed by a DBDictionary named SectionName inside its
    /// parent's dictionary; the root's container comes from GetParentDictionary.
    /// </summary>
    public abstract class SectionNOD {
        protected Document doc;
        public abstract string SectionName { get; }

        public SectionNOD Parent { get; private set; }
        public IEnumerable<SectionNOD> Children { 
            get => children;
        }

        /// <summary>
        /// Stays ObjectId.Null until EnsureCreatedRecursive resolves this section; once set,
        /// EnsureCreated returns early and the lookup is not repeated.
        /// </summary>
        ObjectId dbDictionaryId = ObjectId.Null;
        List<SectionNOD> children = new List<SectionNOD>();

        protected SectionNOD(Document doc) {
            this.doc = doc;
        }

        /// <summary>
        /// Add "child" as subnod ofthis NOD
        /// </summary>
        public void AddChild(SectionNOD child) {
            child.Parent = this;
            children.Add(child);
        }

        /// <summary>
        /// Searches the dictionary tree for the specified section.
        /// If it is not found, null is returned.
        /// </summary>
        public T GetSection<T>() where T : SectionNOD {
            // Only exact type matches count, so a subclass of T is not returned; children are
            // searched depth-first and the first match in child order wins.
            if (this.GetType() == typeof(T))
                return this as T;
            else {
                var section = GetSectionRecursive<T>(this);

                return section as T;
            }
        }

        /// <summary>
        /// Asking for the id creates this section and any missing ancestors in the database first.
        /// </summary>
        protected ObjectId GetDbDictionaryId() {
            EnsureCreated();
            return dbDictionaryId;
        }

        /// <summary>
        /// Returns db dictionary associated with this "section"
        /// </summary>
        protected DBDictionary GetDbDictionary(TransactionWrapper tw) {
            ObjectId dictId = GetDbDictionaryId();
            return tw.GetObjectWrite<DBDictionary>(dictId);
        }

        /// <summary>
        /// The base returns ObjectId.Null; a root section has to override this to name the
        /// dictionary it lives in.
        /// </summary>
        protected virtual ObjectId GetParentDictionary() => ObjectId.Null;

        /// <summary>
        /// If this "section" has not been created yet, it creates it.
        /// It creates all the parent NODs that are missing. 
        /// </summary>
        private void EnsureCreated() {
            if (!dbDictionaryId.IsNull)
                return;

            using (var tw = doc.StartTransaction(true)) {
                EnsureCreatedRecursive(tw);
            }
        }

        /// <summary>
        /// Part of EnsureCreated that creates the NODS in a recursive way.
        /// </summary>
        private DBDictionary EnsureCreatedRecursive(TransactionWrapper tw) {
            DBDictionary parentDict;

            // Recursion climbs to the root first, so ancestors are created before their children,
            // and each visited section caches its own id on the way back.
            if (Parent == null) {
                ObjectId id = GetParentDictionary();
                parentDict = tw.GetObjectRead<DBDictionary>(id);
            } else {
                parentDict = Parent.EnsureCreatedRecursive(tw);
            }

            DBDictionary dict = null;

            if (parentDict.Contains(SectionName))
                dict = tw.GetObjectRead<DBDictionary>(parentDict[SectionName]);
            else {
                // The parent is opened for read and upgraded to write only when the subdictionary
                // is missing and must be added.
                if (!parentDict.IsWriteEnabled)
                    parentDict.UpgradeOpen();
                dict = parentDict.OpenOrCreateSubDictionary(tw.Tr, SectionName);
            }

            dbDictionaryId = dict.Id;

            return dict;
        }

        /// <summary>
        /// Search the dictionary tree for the specified section
        /// </summary>
        private SectionNOD GetSectionRecursive<T>(SectionNOD t) where T : SectionNOD {
            SectionNOD foundSection = null;
            foreach (var nod in t.Children) {
                if (nod.GetType() == typeof(T)) {
                    foundSection = nod;
                    break;
                } else {
                    var res = GetSectionRecursive<T>(nod);
                    if (res != null) {
                        foundSection = res;
                        break;
                    }
                }
            }

            return foundSection;
        }

    }

    /// <summary>
    /// Stores the NetworkIdManager counter as an Xrecord keyed LastId under a fixed subdictionary
    /// path of the named objects dictionary.
    /// </summary>
    class NetworkIdManagerNod {
        public const string NetworkIdEntry = "NetworkIdManager";
        public const string LastId = "LastId";

        private Document doc;

        public NetworkIdManagerNod(Document doc) {
            this.doc = doc;
        }

        public void LoadLastNetworkId() {
            using (var tr = doc.StartTransaction(true)) {
                var dict = tr.NOD.OpenOrCreateSubDictionary(tr.Tr, "C123KSOPT", NetworkIdEntry);

                if (dict == null)
                    return;

                // A missing LastId entry gives a null reader, so the counter falls back to 0.
                var reader = dict.Contains(NetworkIdManagerNod.LastId) ? dict.OpenXrecordReader(tr.Tr, NetworkIdManagerNod.LastId) : null;
                var val = reader?.GetInt() ?? 0;

                NetworkIdManager.Instance.SetLastId(val);
            }
        }

        public void SaveLastNetworkId() {
            using (var tr = doc.StartTransaction(true)) {
                var dict = tr.NOD.OpenOrCreateSubDictionary(tr.Tr, "C123KSOPT", NetworkIdEntry);
                // Overwrites the stored Xrecord with the counter's current value, which is the
                // next id GetNewId will return.
                dict.SetXrecordData(tr.Tr, NetworkIdManagerNod.LastId, NetworkIdManager.Instance.LastId.Create());
            }
        }
    }

}
