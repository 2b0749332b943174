/*
 * Reads a DWG file into a standalone database, walks its model space, and appends each attribute
 * definition's tag to the caller's list. It records the file under its name so GetSingleBlock can
 * return it later. ClearBlocks drops every record.
 */
using System;
using System.Collections.Generic;


using Autodesk.AutoCAD.DatabaseServices;

namespace MyBlocks
{
    public class BlockManagerZWCAD:BlockManager
    {
        
        public Database MyDatabase;

        /// <summary>
        /// One record per file name; when a name is opened again, the existing record stays and the
        /// new one is discarded.
        /// </summary>
        Dictionary<String, SingleBlockZWCAD> BlockNameAndData;

        public List<Entity> EntitiesForLoad = null;

        
        public BlockManagerZWCAD()
        {          
            BlockNameAndData = new Dictionary<string, SingleBlockZWCAD>();
        }

        //Очищаем блоки
        public void ClearBlocks()
        {
            BlockNameAndData.Clear();
        }

        //Открываем блок и кладем его информацию БД
        public bool OpenBlock(String path, String name, ref List<String> Layers, ref List<String> attributesNames)
        {
            

            Database db = new Database(false, true);
            // The file path is path + name with no separator added, so path must end with one.
            db.ReadDwgFile(path + name, FileOpenMode.OpenForReadAndAllShare, false, "");


            SingleBlockZWCAD Block = new SingleBlockZWCAD(name, path);
            
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable BT = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord BTR = (BlockTableRecord)trans.GetObject(BT[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                LayerTable LT = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForRead);


                foreach (ObjectId id in BTR)
                {

                    // Model space holds only entities, so this cast holds for every id; the
                    // objects are valid only inside this transaction.
                    Entity ent = (Entity)trans.GetObject(id, OpenMode.ForRead);

                    AttributeDefinition att = ent as AttributeDefinition;

                    if (att != null)
                    {
                       
                        // The list is only appended to, so the caller must clear it between files.
                        attributesNames.Add(att.Tag);
                    }
                   
                }
                
            }

            if (!BlockNameAndData.ContainsKey(name))
                BlockNameAndData.Add(name, Block);

            // Reads the whole file into memory and releases it.
            db.CloseInput(true);

            return true;
        }

        //Отдаем блок по имени
        public object GetSingleBlock(String name)
        {
           // The indexer throws KeyNotFoundException for an unknown name.
           return BlockNameAndData[name];
        }
    }
}
