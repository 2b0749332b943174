/*
 * Test routine that reads a drawing file into a database with no document, appends a line and a
 * reference to a block definition to model space, commits, and saves the file back in place.
 */
using System.Windows.Forms;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.BoundaryRepresentation;

namespace BlocksAttributes
{
    class myPluginAutomaticTest
    {
        public static void Test1()
        {
            // The false argument means no default drawing is built, because the file read below
            // fills the database; the true argument means the database is not tied to a document.
            Database db = new Database(false, true);
            string path = @"C:\Users\Designer\Documents\TALNORIO\TALNORIO Documents\Drawings\";
            string filename = "asphalt block - Copy.dwg";
            string fullPath = path + filename;

            db.ReadDwgFile(fullPath, FileOpenMode.OpenForReadAndWriteNoShare, false, "");

            ObjectId objectId = ObjectId.Null;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord blockTableRecord = (BlockTableRecord)tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                //Add a line
                Line line = new Line();
                line.StartPoint = new Point3d(0, 0, 0);
                line.EndPoint = new Point3d(1, 1, 0);

                blockTableRecord.AppendEntity(line);

                tr.AddNewlyCreatedDBObject(line, true);

                objectId = line.ObjectId;

                //Add a block reference
                TransactionData td = new TransactionData(tr, null, db);

                ObjectId btrId = ObjectId.Null;
                // Picks the first definition that is neither anonymous nor a layout; if there is
                // none, btrId stays ObjectId.Null.
                foreach (ObjectId id in td.BlockTable)
                {
                    BlockTableRecord testBlock = (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead, false);
                    if (!testBlock.IsAnonymous && !testBlock.IsLayout)
                    {
                        btrId = testBlock.ObjectId;
                        break;
                    }
                }

                BlockReference block = new BlockReference(new Point3d(0, 0, 0), btrId);
                td.ModelSpace.AppendEntity(block);
                tr.AddNewlyCreatedDBObject(block, true);

                tr.Commit();
            }

            // Save writes back to the file the database was read from; CloseInput(true) then loads
            // any remaining data and releases the file.
            db.Save();
            db.CloseInput(true);
        }
    }
}
