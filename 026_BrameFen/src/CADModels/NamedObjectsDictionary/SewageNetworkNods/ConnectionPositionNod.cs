/*
 * Reads and writes one pipe's connection position (a 2D distance and an angle in degrees) as a
 * two-value Xrecord. The Xrecord sits in a ConnectionPositions sub-dictionary of the input-pipes
 * dictionary and is keyed by the pipe id. Save and Load agree that index 0 is Distance2d and index
 * 1 is AngleDeg.
 */
using CadPlugin.RenlaTro.Networks.NetworkItems;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    internal class ConnectionPositionNod
    {
        public ConnectionPosition? Load(Transaction tr, DBDictionary inputPipesDictionary, int pipeId)
        {
            string sPipeId = pipeId.ToString();

            DBDictionary connectionPositionsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "ConnectionPositions");
            if (connectionPositionsDictionary == null) return null;

            // The Xrecord key is the decimal id text, so pipe 12 is read from entry "12", which is
            // the same key Save writes.
            XrecordReader reader = connectionPositionsDictionary.OpenXrecordReader(tr, sPipeId);

            return new ConnectionPosition
            {
                Distance2d = reader.GetDouble(0),
                AngleDeg = reader.GetDouble(1)
            };
        }

        public void Save(Transaction tr, DBDictionary inputPipesDictionary, ConnectionPosition position, int pipeId)
        {
            string sPipeId = pipeId.ToString();

            var connectionPositionsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "ConnectionPositions");
            // Values are added in the same order Load reads them back by index.
            connectionPositionsDictionary.SetXrecordData(tr, sPipeId, position.Distance2d.Create(), position.AngleDeg.Create());
        }
    }
}
