/*
 * Stores sewage networks in the drawing's Named Objects Dictionary under a root entry and a
 * Networks subdictionary, with one subdictionary per network keyed by its integer id. Each network
 * entry holds a name Xrecord and an ElementsData subdictionary. That subdictionary contains main
 * path pipes, shafts, an ordered Path Xrecord of element ids, input pipes and connection pipes.
 * Saving writes all of these in one transaction. Loading reads pipes and shafts first, rebuilds
 * the main path from the Path ids, then attaches input and connection pipes to the rebuilt
 * network. Static events tell subscribers when SaveNetwork creates a new network entry and when
 * DeleteNetwork runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.SewageNetworkNods;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using KSopt.Exceptions;
using MyLog;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary
{
    /// <summary>
    /// Reads and writes whole networks through the per-element stores it creates, each bound to the
    /// same document.
    /// </summary>
    internal class SewageNetworkNod
    {
        /// <summary>
        /// Root key directly under the NOD; every network lives at
        /// KsOptNODEntry/NetworksEntry/&lt;id&gt;.
        /// </summary>
        public const string KsOptNODEntry = "C123KSOPT";
        public const string NetworksEntry = "Networks";
        public const string NetworkNameEntry = "Name";
        public const string NetworkElementsDataEntry = "ElementsData";

        /// <summary>
        /// Both events are static, so subscribers hear about every instance and document; they are
        /// raised only after the transaction commits.
        /// </summary>
        public static event Action<NetworkData> NetworkDeleted;
        public static event Action<NetworkData> NetworkAdded;
        private Document doc { get; }
        private PipeNod pipeNod { get; }
        private ConnectionPipeNod connectionPipeNod { get; }
        private InputPipeNod inputPipeNod { get; }
        private ShaftNod shaftNod { get; }
        /// <summary>
        /// The start-shaft connection store is built once and shared by the connection-pipe and
        /// input-pipe stores, which also share the same pipe store.
        /// </summary>
        public SewageNetworkNod(Document doc)
        {
            this.doc = doc;

            pipeNod = new PipeNod(doc);

            shaftNod = new ShaftNod(doc);

            var scnn = new StartShaftConnectionNod(shaftNod);
            connectionPipeNod = new ConnectionPipeNod(pipeNod, scnn);
            inputPipeNod = new InputPipeNod(pipeNod, scnn);

            //create KsOpt entry in Named Objects Dictionary
            using (var tw = doc.StartTransaction())
            {
                // Creates the root and Networks levels if absent, so the plain OpenSubDictionary
                // calls in LoadNetwork, DeleteNetwork and GetAllNetworks can find them later.
                tw.NOD.OpenOrCreateSubDictionary(tw.Tr, KsOptNODEntry, NetworksEntry);

                tw.Commit();
            }
        }

        /// <summary>
        /// Lazy iterator that uses tr, so it must be enumerated before the transaction ends; an
        /// unloadable pipe throws only when enumeration reaches it.
        /// </summary>
        private IEnumerable<Pipe> LoadNetworkPipes(Transaction tr, DBDictionary pipesDic)
        {
            IEnumerable<int> pipeIds = pipeNod.GetAllIds(tr, pipesDic);

            foreach (var pipeId in pipeIds)
            {
                var p = pipeNod.Load(tr, pipesDic, pipeId);
                if (p != null)
                    yield return p;
                else
                    throw new SewageNetworkException($"Unable to load pipe {pipeId} from NOD");
            }
        }

        private IEnumerable<Shaft> LoadNetworkShafts(Transaction tr, DBDictionary shaftsDic)
        {
            IEnumerable<int> shaftIds = shaftNod.GetAllIds(tr, shaftsDic);

            foreach (var shaftId in shaftIds)
            {
                var s = shaftNod.Load(tr, shaftsDic, shaftId);
                if (s != null)
                    yield return s;
                else
                    throw new SewageNetworkException($"Unable to load shaft {shaftId} from NOD");
            }
        }

        /// <summary>
        /// Path ids alternate shaft, pipe, shaft and so on. For example [10, 3, 11, 4, 12] sets
        /// shaft 10 as start, then appends (pipe 3, shaft 11) and (pipe 4, shaft 12). A nonzero
        /// even count cannot end on a shaft and is rejected; an empty path leaves the network
        /// without a start shaft.
        /// </summary>
        private void CreateMainPath(SewageNetwork net, IEnumerable<int> pathIds, Dictionary<int, Pipe> pipes,
            Dictionary<int, Shaft> shafts)
        {
            var ids = pathIds.ToArray();

            if (ids.Length != 0 && ids.Length % 2 == 0)
            {
                MyTraceSource.Error("SewageNetwork Main path must start with shaft and end with shaft (only odd number of elements is possible)");
                throw new SewageNetworkException("SewageNetwork has invalid main path!");
            }
            if (ids.Length == 0)
                return;

            // The dictionary indexer throws KeyNotFoundException if the path names a shaft id that
            // was not loaded.
            Shaft s = shafts[ids[0]];
            bool ok = net.TrySetStartShaft(s, false);
            if(!ok)
                throw new SewageNetworkException($"Not possible to set StartShaft of Network {net.Id}");

            // Each pass consumes one pipe-shaft pair: i advances once through ++i below and once
            // in the loop header. The odd length checked above keeps ids[++i] in range.
            for (int i = 1; i < ids.Length; i++)
            {
                Pipe p = pipes[ids[i]];
                s = shafts[ids[++i]];
                net.InsertAfterEndShaft(p, s, false);
            }
        }


        /// <summary>
        /// Returns null when the root entry or the network's entry is missing; otherwise it returns
        /// a network rebuilt in the same order SaveNetwork wrote it.
        /// </summary>
        public SewageNetwork LoadNetwork(int id)
        {
            var network = new SewageNetwork();

            using (var tw = doc.StartTransaction())
            {
                //open networks entry
                var ksoptEntry = tw.NOD.OpenSubDictionary(tw.Tr, KsOptNODEntry, NetworksEntry);

                // The early return leaves the using block without Commit; nothing has been written
                // at this point.
                if (ksoptEntry == null)
                    return null;

                var ntwkEntry = ksoptEntry.OpenSubDictionary(tw.Tr, id.ToString());

                if (ntwkEntry == null)
                    return null;
                var nameXr = ntwkEntry.OpenXrecord(tw.Tr, NetworkNameEntry);
                // The name is the first TypedValue of the Xrecord; `as string` gives null if that
                // value is not text.
                network.Name = nameXr.Data.AsArray()[0].Value as string; //get the name of the network

                //prepare empty collections for loading network
                var pipes = new Dictionary<int, Pipe>();
                var shafts = new Dictionary<int, Shaft>();
                
                var ntwkElementsEntry = ntwkEntry.OpenSubDictionary(tw.Tr, NetworkElementsDataEntry); //network elements
                
                //get entries of network elements
                var mainEntry = ntwkElementsEntry.OpenSubDictionary(tw.Tr, "MainElements");
                var mainPipesEntry = mainEntry.OpenSubDictionary(tw.Tr, "Pipes");
                var mainShaftsEntry = mainEntry.OpenSubDictionary(tw.Tr, "Shafts");
                var inputPipesEntry = ntwkElementsEntry.OpenSubDictionary(tw.Tr, "InputPipes");
                var connectionPipesEntry = ntwkElementsEntry.OpenSubDictionary(tw.Tr, "ConnectionPipes");

                //load elements' data
                pipes = LoadNetworkPipes(tw.Tr, mainPipesEntry)
                    .ToDictionary(x => x.Id, y => y);
                shafts = LoadNetworkShafts(tw.Tr, mainShaftsEntry)
                    .ToDictionary(x => x.Id, x => x);

                var path = mainEntry.OpenXrecordReader(tw.Tr, "Path");
                var pathIds = path.GetAllAs<int>();

                // The main path is built before the input and connection pipes, which are then
                // loaded into this network.
                CreateMainPath(network, pathIds, pipes, shafts);

                //Input pips
                var inputPipeIds = inputPipeNod.GetAllInputPipeIds(tw.Tr, inputPipesEntry);

                foreach (var inputPipeId in inputPipeIds)
                    inputPipeNod.Load(network, tw.Tr, inputPipesEntry, inputPipeId);

                var connectionPipeIds = connectionPipeNod.GetAllConnectionPipeIds(tw.Tr, connectionPipesEntry);

                foreach (var connPipeId in connectionPipeIds)
                    connectionPipeNod.Load(network, tw.Tr, connectionPipesEntry, connPipeId);

                tw.Commit();
            }

            // The id is assigned only after a successful load.
            network.Id = id;

            return network;
        }

        /// <summary>
        /// Creates or overwrites the network's entries. NetworkAdded fires only when no
        /// subdictionary with this id existed beforehand, and only after commit, so handlers see
        /// saved data.
        /// </summary>
        public void SaveNetwork(SewageNetwork network)
        {
            NetworkData ntwkAddedData = null;
            //save network to the Named Object Dictionary as subdictionary
            using (var tw = doc.StartTransaction())
            {
                //first, open parent networks entry
                var entry = tw.NOD.OpenOrCreateSubDictionary(tw.Tr, KsOptNODEntry, NetworksEntry);

                //check if dictionary with corresponding ID is in the NOD - if not, network is being added - event should occur
                var ntwkDic = entry.OpenSubDictionary(tw.Tr, network.Id.ToString());
                if (ntwkDic == null)
                {
                    ntwkAddedData = new NetworkData(network.Id, network.Name);
                    ntwkDic = entry.OpenOrCreateSubDictionary(tw.Tr, network.Id.ToString());
                }

                //save name of network
                var ntwkName = ntwkDic.OpenOrCreateXrecord(tw.Tr, NetworkNameEntry);
                ntwkName.SetData(new TypedValue((short)DxfCode.Text, network.Name));

                //save elements
                var ntwkElementsEntry = ntwkDic.OpenOrCreateSubDictionary(tw.Tr, NetworkElementsDataEntry);


                var mainEntry  = ntwkElementsEntry.OpenOrCreateSubDictionary(tw.Tr, "MainElements");

                // Ids follow main path order, giving the alternating shaft-pipe layout that
                // CreateMainPath expects when reading it back.
                var pathIds = network.GetMainPathElements().Select(x => x.Id);

                mainEntry.OpenOrCreateXrecord(tw.Tr, "Path")
                    .SetData(pathIds.Select(x => new TypedValue((short)DxfCode.Int32, x)).ToArray());

                var mainPipesEntry = mainEntry.OpenOrCreateSubDictionary(tw.Tr, "Pipes");
                var mainShaftsEntry = mainEntry.OpenOrCreateSubDictionary(tw.Tr, "Shafts");
                var inputPipesEntry = ntwkElementsEntry.OpenOrCreateSubDictionary(tw.Tr, "InputPipes");
                var connectionPipesEntry = ntwkElementsEntry.OpenOrCreateSubDictionary(tw.Tr, "ConnectionPipes");

                //save main pipes and shafts
                foreach (var pe in network.GetMainPathElements().Where(x=>x is Pipe))
                    pipeNod.Save(tw.Tr, mainPipesEntry, (Pipe)pe);

                foreach (var sh in network.GetMainPathElements().Where(x => x is Shaft))
                    shaftNod.Save(tw.Tr, mainShaftsEntry, (Shaft) sh);

                //save input pipes data
                foreach (var inputPipe in network.GetAllInputPipes())
                    inputPipeNod.Save(inputPipe, network, tw.Tr, inputPipesEntry);

                //save connection pipes
                foreach(var connectionPipe in network.GetAllConnectionPipes())
                    connectionPipeNod.Save(connectionPipe, network, tw.Tr, connectionPipesEntry);

                tw.Commit();
            }

            //trigger the event
            if(ntwkAddedData != null)
                NetworkAdded?.Invoke(ntwkAddedData);
        }

        /// <summary>
        /// Removing the network's subdictionary drops its name and all element data at once.
        /// NetworkDeleted fires even when no entry with this id existed, and carries a null name.
        /// </summary>
        public void DeleteNetwork(int id)
        {
            using (var tw = doc.StartTransaction())
            {
                //first, open parent networks entry
                var tr = tw.Tr;

                var ksoptEntry = tw.NOD.OpenSubDictionary(tr, KsOptNODEntry, NetworksEntry);

                // Remove needs write access, so the dictionary is upgraded if it was opened for
                // read.
                if (!ksoptEntry.IsWriteEnabled)
                    ksoptEntry.UpgradeOpen();

                //remove dictionary with corresponding ID if it is in the NOD
                if (ksoptEntry.Contains(id.ToString()))
                    ksoptEntry.Remove(id.ToString());

                tr.Commit();
            }

            var ntwkData = new NetworkData(id, null);
            //trigger the event
            NetworkDeleted?.Invoke(ntwkData);
        }

        /// <summary>
        /// Returns each stored network's id and name without loading its elements; the list is
        /// filled inside the transaction and returned after it ends.
        /// </summary>
        public IEnumerable<NetworkData> GetAllNetworks()
        {
            var dataList = new List<NetworkData>();

            using (var tw = doc.StartTransaction())
            {
                var tr = tw.Tr;

                var ksoptEntry = tw.NOD.OpenSubDictionary(tr, KsOptNODEntry, NetworksEntry);

                //foreach network
                foreach (var networkDic in ksoptEntry)
                {
                    int id;

                    // Keys that do not parse as an int are skipped, so only id-keyed network
                    // entries are listed.
                    if (int.TryParse(networkDic.Key, out id))
                    {
                        var ntwkEntry = tw.GetObjectRead<DBDictionary>(networkDic.Value, false);
                        //open the name entry
                        var nameXr = ntwkEntry.OpenXrecordReader(tr, NetworkNameEntry);

                        dataList.Add(new NetworkData(id, nameXr.GetString(0)));
                    }
                }

                tw.Commit();
            }

            return dataList;
        }

        /// <summary>
        /// Ensures the name, elements and layout data entries exist, creating only the missing ones
        /// so existing data is kept.
        /// </summary>
        private void PrepareNetworkDictionary(TransactionWrapper tw, DBDictionary networkDic)
        {
            //name
            if (!networkDic.Contains(NetworkNameEntry))
                networkDic.OpenOrCreateXrecord(tw.Tr, NetworkNameEntry);
            //network elements
            if (!networkDic.Contains(NetworkElementsDataEntry))
                networkDic.OpenOrCreateSubDictionary(tw.Tr, NetworkElementsDataEntry);

            //layout data
            if (!networkDic.Contains(NodLayoutBase.LayoutDataEntry))
                networkDic.OpenOrCreateSubDictionary(tw.Tr, NodLayoutBase.LayoutDataEntry);
        }

        /// <summary>
        /// Returns an ObjectId rather than the DBDictionary because objects opened in the
        /// transaction are not usable after it ends; callers reopen the dictionary by id.
        /// </summary>
        public ObjectId GetDictionaryForNetwork(int networkId)
        {
            ObjectId dicId;

            using (var tw = doc.StartTransaction())
            {
                tw.NOD.UpgradeOpen(); //needed cos network annotator may add new network to NOD

                var entry = GetDictionaryForNetwork(tw, networkId);
                dicId = entry.ObjectId;

                PrepareNetworkDictionary(tw, entry);

                tw.Commit();
            }

            return dicId;
        }

        /// <summary>
        /// Works inside the caller's transaction and creates any missing level of the
        /// root/Networks/id path, but does not add the name, elements or layout subentries.
        /// </summary>
        public DBDictionary GetDictionaryForNetwork(TransactionWrapper tw, int networkId)
        {
            return tw.NOD.OpenOrCreateSubDictionary(tw.Tr, KsOptNODEntry, NetworksEntry, networkId.ToString());
        }
    }
}
