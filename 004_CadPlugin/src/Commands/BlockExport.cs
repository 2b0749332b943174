/*
 * Exports the insertion point, name and attribute values of every model-space reference sharing a
 * picked block's name to a table view. The user is prompted until a block reference is picked.
 * Model space is then scanned in one transaction to collect matching ids and give each attribute
 * tag a column, and each collected reference then fills one row. The header and rows go to
 * BlockExportView.Program.StartExporter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.Commands
{
    class BlockExport {
        

        public static void Invoke(Document document) {
            Editor editor = document.Editor;
            Database db = document.Database;

            BlockReference blockReference;
            PromptEntityOptions opt = new PromptEntityOptions("Block wählen");
            PromptEntityResult res;
            Dictionary<string, int> columnNames = new Dictionary<string, int>();
            string blockName = "";
            // basic setup
            int columnIndex = 0; 
            // Loops until a block reference is picked; picking anything else shows a message and
            // prompts again, while cancelling ends the command.
            while(true) {
                res = editor.GetEntity(opt);
                if (res.Status != PromptStatus.OK) return;

                using (Transaction tr = db.TransactionManager.StartTransaction()) {
                    DBObject obj = tr.GetObject(res.ObjectId, OpenMode.ForRead);
                    blockReference = obj as BlockReference;

                    if (blockReference == null) {
                        editor.WriteMessage("Gewähltes Objekt ist keine Block!");
                        continue;
                    }

                    // These four columns take indexes 0 to 3 and are added only once, since the
                    // loop breaks right after.
                    columnNames.Add("x", columnIndex++);
                    columnNames.Add("y", columnIndex++);
                    columnNames.Add("z", columnIndex++);
                    columnNames.Add("Name", columnIndex++);

                    blockName = blockReference.Name;
                    break;
                }
            }

            // setup
            List<List<object>> blockTable = new List<List<object>>();
            List<ObjectId> blockIdsList = new List<ObjectId>();

            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                // dict of all attrs in drawing and block names
                foreach (ObjectId id in btr) {
                    DBObject obj = tr.GetObject(id, OpenMode.ForRead);
                    BlockReference blockRef = obj as BlockReference;
                    if (blockRef == null) continue;
                                        
                    if (blockRef.Name == blockName) {
                        blockIdsList.Add(id);
                        foreach (ObjectId att in blockRef.AttributeCollection) {
                            DBObject attObj = tr.GetObject(att, OpenMode.ForRead);
                            AttributeReference attRef = attObj as AttributeReference;
                            // Each tag gets the next free index in first-seen order, and a tag
                            // shared by several references maps to a single column.
                            if (!columnNames.ContainsKey(attRef.Tag)) {
                                columnNames.Add(attRef.Tag, columnIndex);
                                columnIndex++;
                            }
                        }
                    }
                }

                // creating rows list
                blockTable = new List<List<object>>();
                int colCount = columnNames.Count;
                int blockRefCount = blockIdsList.Count;
                for (int i = 0; i < blockRefCount; i++) {
                    List<object> newRow = new List<object>(colCount);
                    // Every cell starts as a dot, so an attribute that a reference lacks, or has
                    // empty, stays '.' in the export.
                    for (int j = 0; j < colCount; j++) newRow.Add(".");
                    blockTable.Add(newRow);
                }
                // filling rows        
                int rowCounter = 0;
                foreach (ObjectId blockId in blockIdsList) {
                    DBObject obj = tr.GetObject(blockId, OpenMode.ForRead);
                    BlockReference blockRef = obj as BlockReference;

                    // Rows are filled in the same order as blockIdsList, so rowCounter matches the
                    // row created for that id.
                    List<object> row = blockTable[rowCounter];
                    row[0] = blockRef.Position.X;
                    row[1] = blockRef.Position.Y;
                    row[2] = blockRef.Position.Z;
                    row[3] = blockRef.Name;
       
                    foreach (ObjectId att in blockRef.AttributeCollection) {
                        DBObject attObj = tr.GetObject(att, OpenMode.ForRead);
                        AttributeReference attRef = attObj as AttributeReference;
                        if (attRef.TextString == "") continue;
                        double valD = 0;
                        int valI = 0;
                        // Values are typed in order. An int is tried first, so "12" becomes 12.
                        // Next comes a double in invariant culture, such as "1.5", and then
                        // double.Parse with the current culture, such as "1,5" under a
                        // comma-decimal culture. If all of these fail, the raw string such as
                        // "A-1" is kept.
                        try {
                            valI = int.Parse(attRef.TextString);
                            row[columnNames[attRef.Tag]] = valI;
                        } catch (Exception) {
                            try {
                                valD = double.TryParse(attRef.TextString, NumberStyles.Float, CultureInfo.InvariantCulture, out valD) ? valD : double.Parse(attRef.TextString);
                                row[columnNames[attRef.Tag]] = valD;
                            } catch (Exception) {
                                row[columnNames[attRef.Tag]] = attRef.TextString;
                            }
                        }
                        
                    }
                    rowCounter++;
                }
            }
            // table header from column names
            List<string> tableHeader = new List<string>();
            foreach (string key in columnNames.Keys) tableHeader.Add(key);

            BlockExportView.Program.StartExporter(tableHeader, blockTable);
            editor.WriteMessage("Befehl erfolgreich beendet");
        }
    }
}
