/*
 * Stores and reads a network id and an element id as two extension-data entries on an entity,
 * which ties a drawn entity to a network element.
 */
using BrameFen.CADModels.CADHelpers;
using myHelpers;
using CadPlugin.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels
{
    public class EntityDataManager
    {
        /// <summary>
        /// Keys of the two extension-data entries. Both are written by SaveData and both are
        /// required by LoadData.
        /// </summary>
        public const string NetworkEntry = "123CKsoptNetworkId";
        public const string ElementEntry = "123CKsoptElementId";

        /// <summary>
        /// Checks only the network entry, so an entity carrying just that entry still counts as
        /// belonging.
        /// </summary>
        public static bool DoesBelongToNetwork(Document doc, ObjectId oid)
        {
            using (TransactionWrapper tw = doc.StartTransaction(forWrite: false))
            {
                Entity entity = tw.GetObjectRead<Entity>(oid);

                bool result = entity.LoadExtensionDataSingle(
                    tw, NetworkEntry) != null;

                tw.Commit();

                return result;
            }
        }

        /// <summary>
        /// Opens and commits its own write transaction around the overload below.
        /// </summary>
        public virtual void SaveData(Document doc, ObjectId id, NetworkEntityData data)
        {
            using (TransactionWrapper tw = doc.StartTransaction(forWrite: true))
            {
                Entity entity = tw.GetObjectWrite<Entity>(id);

                SaveData(tw, entity, data);

                tw.Commit();
            }
        }

        /// <summary>
        /// Uses the caller's transaction, so several entities can be tagged before one commit.
        /// </summary>
        public virtual void SaveData(TransactionWrapper tw, Entity e, NetworkEntityData data)
        {
            TypedValue val = CADTypedValueHelpers.Create(data.NetworkId);
            e.SaveExtensionData(tw, NetworkEntry, val);

            val = CADTypedValueHelpers.Create(data.ElementId);
            e.SaveExtensionData(tw, ElementEntry, val);
        }

        public virtual NetworkEntityData LoadData(Document doc, ObjectId id)
        {
            NetworkEntityData result = null;
            using (TransactionWrapper tw = doc.StartTransaction(forWrite: false))
            {
                Entity entity = tw.GetObjectRead<Entity>(id);

                var valNetwork = entity.LoadExtensionDataSingle(tw, NetworkEntry);
                var valElement = entity.LoadExtensionDataSingle(tw, ElementEntry);

                // If either entry is missing, the result is null, just as for an untagged entity.
                if (valNetwork != null && valElement != null)
                {
                    result = new NetworkEntityData(valNetwork.Value.GetInt(), valElement.Value.GetInt());
                }

                tw.Commit();
            }

            return result;
        }

        public void DeleteData(Document doc, Entity e)
        {

        }

        public void DeleteAllData(Document doc)
        {

        }
    }
}
