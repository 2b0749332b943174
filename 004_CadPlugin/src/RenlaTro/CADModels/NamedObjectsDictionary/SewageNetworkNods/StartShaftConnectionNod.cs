/*
 * Stores the shaft a connection pipe starts from, under "StartShafts" in a sub-dictionary keyed by
 * the pipe id. The shaft's own data is written there by the shaft store. Load takes the first key
 * of that sub-dictionary as the shaft id and asks the shaft store to rebuild the shaft. It returns
 * null when no sub-dictionary exists for the pipe.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.SewageElements;
using System.Collections;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    class StartShaftConnectionNod
    {
        private ShaftNod shaftNod { get; }
        public StartShaftConnectionNod(ShaftNod shaft)
        {
            shaftNod = shaft;
        }

        public Shaft Load(Transaction tr, DBDictionary inputPipesDictionary, int pipeId)
        {
            string pipeIdKey = pipeId.ToString();
            DBDictionary connectionStartShaftsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "StartShafts");

            if (connectionStartShaftsDictionary == null) return null;
            var dic = connectionStartShaftsDictionary.OpenSubDictionary(tr, pipeIdKey);
            if (dic == null) return null;
            var collection = ((IDictionary)dic).Keys;

            // The shaft id is the first key; a key that is not an integer string makes int.Parse
            // throw.
            int shaftId = int.Parse(collection.Cast<string>().First());
            Shaft shaft = shaftNod.Load(tr, dic, shaftId);

            return shaft;
        }

        public void Save(Transaction tr, DBDictionary inputPipesDictionary, Shaft shaft, int pipeId)
        {
            string pipeIdKey = pipeId.ToString();
            DBDictionary connectionStartShaftsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "StartShafts");
            // The pipe's old sub-dictionary is removed before writing, so entries from an earlier
            // shaft do not stay behind for Load's First to pick.
            if (connectionStartShaftsDictionary.Contains(pipeIdKey))
                connectionStartShaftsDictionary.Remove(pipeIdKey);
            DBDictionary pipeConnectionsDictionary = connectionStartShaftsDictionary.OpenOrCreateSubDictionary(tr, pipeIdKey);

            shaftNod.Save(tr, pipeConnectionsDictionary, shaft);
        }
    }
}
