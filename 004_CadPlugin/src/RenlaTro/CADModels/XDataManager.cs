/*
 * Tags drawing entities with the network and element they belong to and reads those tags back. The
 * ids are stored as two integer extension data entries named by NetworkEntry and ElementEntry, and
 * NetworkXData carries the pair. DoesBelongToNetwork only checks that the network entry exists,
 * while LoadXData returns null unless both entries are present. The read and write methods each
 * open and commit their own transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.RenlaTro.CADModels.SewageColors;
using CadPlugin.RenlaTro.SewageElements;

namespace CadPlugin.RenlaTro.CADModels
{
    internal class NetworkXData
    {
        public int ElementId { get; set; } 
        public int NetworkId { get; set; }
    }

    internal class XDataManager
    {
        #region Private members

        /// <summary>
        /// Entries are looked up by these names, so changing them leaves tags already written to
        /// drawings unreadable.
        /// </summary>
        public static string NetworkEntry { get; } = "123CKsoptNetworkId";
        public static string ElementEntry { get; } = "123CKsoptElementkId";

        #endregion

        #region Public properties

        public Document Doc { get; }

        #endregion

        #region Constructors

        public XDataManager(Document doc)
        {
            Doc = doc;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Static, so it needs only a document and an object id. The entity is opened for read
        /// inside the transaction and disposed before the commit.
        /// </summary>
        public static bool DoesBelongToNetwork(Document doc, ObjectId oid)
        {
            using (TransactionWrapper tr = doc.StartTransaction())
            {
                bool result;
                using (var entity = oid.GetObject(OpenMode.ForRead) as Entity)
                {
                    result = entity.LoadExtensionDataSingle(tr, NetworkEntry) != null;
                }
                tr.Commit();
                return result;
            }
        }


        public virtual void SaveXData(Entity e, NetworkXData data)
        {
            using (TransactionWrapper tr = Doc.StartTransaction())
            {
                // The network id and the element id are each wrapped as an integer value and
                // appended under their own entry.
                var item = ((int)data.NetworkId).Create();
                e.AppendExtensionDataValue(tr, NetworkEntry, item);
                item = ((int)data.ElementId).Create();
                e.AppendExtensionDataValue(tr, ElementEntry, item);
                tr.Commit();
            }
        }

        public virtual NetworkXData LoadXData(Entity e)
        {
            NetworkXData result = null;
            using (TransactionWrapper tr = Doc.StartTransaction())
            {
                var netData = e.LoadExtensionDataSingle(tr, NetworkEntry);
                var elemData = e.LoadExtensionDataSingle(tr, ElementEntry);
                // An entity carrying only one of the two entries yields null, just like an
                // untagged one.
                if (netData != null && elemData != null)
                {
                    result = new NetworkXData();
                    result.NetworkId = netData.Value.GetInt();
                    result.ElementId = elemData.Value.GetInt();
                }
                tr.Commit();
            }
            return result;
        }

        public void DeleteXData(Entity e)
        {
        }

        public void DeleteAllXData()
        {
        }


        #endregion
    }
}
