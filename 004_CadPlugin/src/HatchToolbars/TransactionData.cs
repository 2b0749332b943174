/*
 * Bundles one document, one open transaction and the objects most often needed with them, so the
 * plugin's data classes can share a single context. Create opens the block table, the model space,
 * the named objects dictionary and the toolbar entry inside the given transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.HatchToolbars {
    class TransactionData {
        public Document Document { get; private set; }
        /// <summary>
        /// Database and Editor are read through Document, so Document must be set before either is
        /// used.
        /// </summary>
        public Database Database { get { return Document.Database; } }
        public Editor Editor { get { return Document.Editor; } }
        public Transaction Transaction { get; private set; }
        public BlockTable BlockTable { get; private set; }
        public BlockTableRecord ModelSpace { get; private set; }
        public DBDictionary NOD { get; private set; }
        public DBDictionary ToolbarEntry { get; private set; }
        public Data.Manager ObjectManager { get; private set; }

        /// <summary>
        /// The Manager receives this instance before any of its properties are set.
        /// </summary>
        private TransactionData() {
            ObjectManager = new Data.Manager(this);
        }
        public static TransactionData Create(Document doc, Transaction tr) {
            var x = new TransactionData();
            x.Document = doc;
            x.Transaction = tr;
            x.BlockTable = tr.GetObject(x.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
            x.ModelSpace = tr.GetObject(x.BlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
            // The named objects dictionary is opened for write so the toolbar structure can be
            // prepared in it.
            x.NOD = tr.GetObject(doc.Database.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary;
            // This call comes before the ToolbarEntry lookup by key on the next line.
            Data.ToolbarNodManager.PrepareToolbarNODStructure(x);
            x.ToolbarEntry = tr.GetObject(x.NOD.GetAt(Data.ToolbarNodManager.ToolbarEntry), OpenMode.ForWrite) as DBDictionary;
            return x;
        }
    }
}
