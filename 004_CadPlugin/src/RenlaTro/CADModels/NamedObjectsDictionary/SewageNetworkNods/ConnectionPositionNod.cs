/*
 * Stores a connection pipe's position on its main pipe as an xrecord of two doubles, distance then
 * angle in degrees. The xrecord sits under "ConnectionPositions", keyed by the pipe id, and Load
 * reads the values back in the same order.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.Networks.NetworkItems;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    class ConnectionPositionNod
    {
        public ConnectionPositionNod()
        {
        }

        /// <summary>
        /// Index 0 is read as Distance2d and index 1 as AngleDeg, matching what Save writes.
        /// </summary>
        public ConnectionPosition? Load(Transaction tr, DBDictionary inputPipesDictionary, int pipeId)
        {
            string pipeIdKey = pipeId.ToString();

            DBDictionary connectionPositionsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "ConnectionPositions");

            if (connectionPositionsDictionary == null) return null;

            XrecordReader xRecordReader = connectionPositionsDictionary.OpenXrecordReader(tr, pipeIdKey);

            ConnectionPosition connectionPosition = new ConnectionPosition()
            {
                Distance2d = xRecordReader.GetDouble(0),
                AngleDeg = xRecordReader.GetDouble(1)
            };
            return connectionPosition;
        }

        public void Save(Transaction tr, DBDictionary inputPipesDictionary, ConnectionPosition position, int pipeId)
        {
            string pipeIdKey = pipeId.ToString();

            DBDictionary connectionPositionsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "ConnectionPositions");
            // Distance is written first and angle second; Load depends on this order.
            connectionPositionsDictionary.SetXrecordData(tr, pipeIdKey, CADTypedValueHelpers.Create(position.Distance2d), CADTypedValueHelpers.Create(position.AngleDeg));
        }
    }
}
