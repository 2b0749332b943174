/*
 * Network and element ids for an entity; the constructor takes the network id first.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels
{
    public class NetworkEntityData
    {
        public int ElementId { get; set; }
        public int NetworkId { get; set; }


        public NetworkEntityData(int networkId, int elementId)
        {
            ElementId = elementId;
            NetworkId = networkId;
        }
    }
}
