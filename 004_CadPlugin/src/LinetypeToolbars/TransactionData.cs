/*
 * Bundles a document, an open transaction and the database objects most used with them, so other
 * code can share them through one value. Create fills these in order and makes sure the toolbar
 * structure exists in the named objects dictionary before looking up its entry there.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.LinetypeToolbars.Data;

namespace CadPlugin.LinetypeToolbars
{
    class TransactionData
    {
        public Document Document { get; private set; }

        public Database Database
        {
            get { return Document.Database; }
        }

        public Editor Editor
        {
            get { return Document.Editor; }
        }

        public Transaction Transaction { get; private set; }

        public BlockTable BlockTable { get; private set; }

        public BlockTableRecord ModelSpace { get; private set; }

        public DBDictionary NOD { get; private set; }

        public DBDictionary ToolbarEntry { get; private set; }

        public Data.Manager ObjectManager { get; private set; }

        /// <summary>
        /// The object manager gets this instance while its document, transaction and tables are
        /// still unset.
        /// </summary>
        private TransactionData()
        {
            this.ObjectManager = new Data.Manager(this);
        }

        public static TransactionData Create(Document doc, Transaction tr)
        {
            TransactionData td = new TransactionData();
            td.Document = doc;
            td.Transaction = tr;

            // Model space and the named objects dictionary are opened for write, and these objects
            // are only usable while the given transaction is active.
            td.BlockTable = tr.GetObject(td.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
            td.ModelSpace = tr.GetObject(td.BlockTable[BlockTableRecord.ModelSpace],
                                                OpenMode.ForWrite) as BlockTableRecord;
            td.NOD = tr.GetObject(doc.Database.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary;

            // Has to run before the lookup below, since GetAt fails when the toolbar entry is
            // absent.
            ToolbarNodManager.PrepareToolbarNODStructure(td);

            td.ToolbarEntry = tr.GetObject(td.NOD.GetAt(ToolbarNodManager.ToolbarEntry), 
                                            OpenMode.ForWrite) as DBDictionary;

            return td;
        }
    }
}
