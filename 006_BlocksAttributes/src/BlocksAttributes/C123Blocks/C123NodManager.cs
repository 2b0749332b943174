/*
 * Keeps a per-block sub-dictionary under the drawing's named object dictionary: the container
 * stored under C123Block.WELBEBEX_NOD_Blocks holds one DBDictionary per block name, and each of
 * those holds the element keys written by C123BlockElementBase. GetBlockEntry creates the
 * container and the entry on demand, DeleteBlockEntry removes an entry's key, and
 * GetAllBlockReferencesHandles turns the entry names back into long values. The container is
 * shared through data.NOD_123Blocks, which the first GetBlockEntry call fills when it is null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.AutoCAD.DatabaseServices;

namespace BlocksAttributes.C123Blocks
{
    public static class C123NodManager
    {
        public static DBDictionary GetBlockEntry(TransactionData data, string blockName)
        {
            // The container is created and cached in data.NOD_123Blocks only once, so later calls
            // reuse it.
            if (data.NOD_123Blocks == null)
            {
                data.NOD.UpgradeOpen();
                data.NOD_123Blocks = new DBDictionary();
                data.NOD.SetAt(C123Block.WELBEBEX_NOD_Blocks, data.NOD_123Blocks);
                data.Transaction.AddNewlyCreatedDBObject(data.NOD_123Blocks, true);
                data.NOD.DowngradeOpen();
            }
            else
            {
                // NOP
            }
            DBDictionary enty;
            // A new entry is added to the transaction as it is created; an existing one is opened
            // for write, so callers get a writable dictionary either way.
            if (!data.NOD_123Blocks.Contains(blockName))
            {
                enty = new DBDictionary();
                if (!data.NOD_123Blocks.IsWriteEnabled) data.NOD_123Blocks.UpgradeOpen();
                data.NOD_123Blocks.SetAt(blockName, enty);
                data.Transaction.AddNewlyCreatedDBObject(enty, true);
            }
            else
            {
                DBObject dbObject = data.Transaction.GetObject(data.NOD_123Blocks.GetAt(blockName), OpenMode.ForWrite);
                enty = dbObject as DBDictionary;
            }

            return enty;
        }
        public static void DeleteBlockEntry(TransactionData data, string blockName)
        {
            // Without a container there is nothing to remove; otherwise only the key is taken out,
            // and the element entities recorded in that entry are not erased here.
            if (data.NOD_123Blocks == null) return;

            data.NOD_123Blocks.Remove(blockName);
        }

        /// <summary>
        /// Entry names are read as decimal numbers, so "12345" yields 12345, while a name that does
        /// not parse is logged and skipped; without a container the list is empty.
        /// </summary>
        public static IEnumerable<long> GetAllBlockReferencesHandles(TransactionData data)
        {
            List<long> tempList = new List<long>();
            if (data.NOD_123Blocks != null)
            {
                foreach (DBDictionaryEntry keyValuePair in data.NOD_123Blocks)
                {
                    long result;
                    try
                    {
                        result = long.Parse(keyValuePair.Key);
                    }
                    catch (System.FormatException)
                    {
                        Debug.WriteLine("Name(handle value - long) of the block <" + keyValuePair.Key + "> is not valid!");
                        continue;
                    }
                    tempList.Add(result);
                }
            }
            return tempList;
        }
    }
}
