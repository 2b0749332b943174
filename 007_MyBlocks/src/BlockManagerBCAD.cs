/*
 * Loads a DWG file into a separate database and collects the tags of the attribute definitions in
 * its model space. It also keeps one record per file name, which GetSingleBlock returns until
 * ClearBlocks empties the store.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;

namespace MyBlocks
{
    public class BlockManagerBCAD:BlockManager
    {
        
        public Database MyDatabase;

        /// <summary>
        /// Keyed by file name, and each name is stored once, so a second open of the same name
        /// keeps the first record.
        /// </summary>
        Dictionary<String, SingleBlockBCAD> BlockNameAndData;

        public List<Entity> EntitiesForLoad = null;

        
        public BlockManagerBCAD()
        {          
            BlockNameAndData = new Dictionary<string, SingleBlockBCAD>();
        }

        //Очищаем блоки
        public void ClearBlocks()
        {
            BlockNameAndData.Clear();
        }

        //Открываем блок и кладем его информацию БД
        public bool OpenBlock(String path, String name, ref List<String> Layers, ref List<String> attributesNames)
        {
            
            // Creates an empty database that is not bound to an open document, so ReadDwgFile can
            // fill it.
            Database db = new Database(false, true);
            // path and name are joined as they are, so path must already end with a separator.
            db.ReadDwgFile(path + name, Autodesk.AutoCAD.DatabaseServices.FileOpenMode.OpenForReadAndAllShare, false, "");


            SingleBlockBCAD Block = new SingleBlockBCAD(name, path);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable BT = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord BTR = (BlockTableRecord)trans.GetObject(BT[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                LayerTable LT = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForRead);

                foreach (ObjectId id in BTR)
                {

                    Entity ent = (Entity)trans.GetObject(id, OpenMode.ForRead);


                    AttributeDefinition att = ent as AttributeDefinition;

                    if (att != null)
                    {                    
                        // Tags are appended to the caller's list, which is never cleared, so
                        // repeated opens add duplicates.
                        attributesNames.Add(att.Tag);
                    }    
                }
            }
            if (!BlockNameAndData.ContainsKey(name))
                BlockNameAndData.Add(name, Block);
            db.CloseInput(true);
            // Returns only true; a failed read throws instead.
            return true;
        }     

        public object GetSingleBlock(String name)
        {
           // Throws KeyNotFoundException for a name never opened or already cleared; callers cast
           // the result to SingleBlockBCAD.
           return BlockNameAndData[name];
        }
    }
}
