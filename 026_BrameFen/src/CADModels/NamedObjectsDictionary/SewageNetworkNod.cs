/*
 * Stores sewage networks in the drawing's Named Object Dictionary under
 * KsOptNODEntry/NetworksEntry, with one sub-dictionary per network keyed by the network id as
 * text. Each network dictionary holds a Name xrecord and an ElementsData sub-dictionary containing
 * MainElements (Pipes, Shafts and a Path xrecord), InputPipes and ConnectionPipes. Element
 * serialization is delegated to helper nods, and the input and connection helpers share one
 * PipeNod and one StartShaftConnectionNod. Loading rebuilds the main path before attaching input
 * and connection pipes to it. Saving clears the element sub-dictionaries and rewrites them, and
 * NetworkAdded or NetworkDeleted is raised after the transaction ends.
 */
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using MyLog;
using KSopt.Exceptions;
using CadPlugin.RenlaTro.Networks;
using BrameFen.CADModels.NamedObjectsDictionary.SewageNetworkNods;
using CadPlugin.RenlaTro.SewageElements;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.NamedObjectsDictionary
{
    /// <summary>
    /// Operate with sewage network NOD entry - apsects <see cref="SewageNetwork"/> into/from Named Object Dictionary
    /// </summary>
    class SewageNetworkNod
    {
        /// <summary>
        /// Root key for this plugin's data in the NOD; together with NetworksEntry it forms the
        /// path to the container of all networks.
        /// </summary>
        public const string KsOptNODEntry = "C123KSOPT";

        public const string NetworksEntry = "Networks";

        /// <summary>
        /// Key of the xrecord holding the network name; SaveNetwork writes it as one Text value and
        /// both readers take the first value.
        /// </summary>
        public const string NetworkNameEntry = "Name";

        /// <summary>
        /// Key of the sub-dictionary that groups MainElements, InputPipes and ConnectionPipes of
        /// one network.
        /// </summary>
        public const string NetworkElementsDataEntry = "ElementsData";

        /// <summary>
        /// Occures when new network will be added to CAD model
        /// </summary>
        public static event Action<NetworkData> NetworkAdded;

        /// <summary>
        /// Occures when network will be deleted from CAD model
        /// </summary>
        public static event Action<NetworkData> NetworkDeleted;

        /// <summary>
        /// Document whose NOD is read and written; each public method opens its own transaction on
        /// it.
        /// </summary>
        private Document doc {get;}

        /// <summary>
        /// One PipeNod instance is passed to both the connection and input helpers, so all pipes
        /// are serialized the same way.
        /// </summary>
        private PipeNod pipeNod {get;}

        private ConnectionPipeNod connectionPipeNod {get;}

        private InputPipeNod inputPipeNod {get;}

        private ShaftNod shaftNod {get;}

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="doc"></param>
        public SewageNetworkNod(Document doc)
        {
            // The order matters because the start-shaft helper wraps shaftNod, and the same
            // pipeNod and start-shaft helper are handed to both the connection and input pipe
            // helpers.
            this.doc = doc;
            this.pipeNod = new PipeNod(doc);
            this.shaftNod = new ShaftNod(doc);
            var startShaftNod = new StartShaftConnectionNod(shaftNod);
            this.connectionPipeNod = new ConnectionPipeNod(pipeNod, startShaftNod);
            this.inputPipeNod = new InputPipeNod(pipeNod, startShaftNod);

            // Creates the networks container if absent and commits it, so GetAllNetworks and
            // DeleteNetwork can open it without their own create step.
            using (var tr = doc.StartTransaction())
            {
                var networksDic = tr.NOD.OpenOrCreateSubDictionary(tr.Tr, new string[] { KsOptNODEntry, NetworksEntry });
                tr.Commit();
            }
        }

        /// <summary>
        /// Lazily yields each stored pipe; a pipe that loads as null throws SewageNetworkException,
        /// and the exception surfaces only when the caller enumerates the result.
        /// </summary>
        private IEnumerable<Pipe> LoadNetworkPipes(Transaction tr, DBDictionary pipesDic)
        {
            var pipeIds = this.pipeNod.GetAllIds(tr, pipesDic);
            foreach (var pipeId in pipeIds)
            {
                var p = this.pipeNod.Load(tr, pipesDic, pipeId);
                if (p != null)
                    yield return p;
                else
                    throw new SewageNetworkException($"Unable to load pipe {pipeId} from NOD");
            }

        }

        /// <summary>
        /// Same lazy load-or-throw pattern as LoadNetworkPipes, applied to shafts.
        /// </summary>
        private IEnumerable<Shaft> LoadNetworkShafts(Transaction tr, DBDictionary shaftsDic)
        {
            var shaftIds = this.shaftNod.GetAllIds(tr, shaftsDic);
            foreach (var shaftId in shaftIds)
            {
                var s = this.shaftNod.Load(tr, shaftsDic, shaftId);
                if (s != null)
                    yield return s;
                else
                    throw new SewageNetworkException($"Unable to load shaft {shaftId} from NOD");
            }
        }

        /// <summary>
        /// Rebuilds the main path from ids that alternate shaft, pipe, shaft. Example: [10, 1, 11,
        /// 2, 12] sets shaft 10 as start, then appends (pipe 1, shaft 11) and (pipe 2, shaft 12).
        /// An id missing from pipes or shafts throws KeyNotFoundException from the indexer.
        /// </summary>
        private void CreateMainPath(SewageNetwork net, IEnumerable<int> pathIds, Dictionary<int, Pipe> pipes, Dictionary<int, Shaft> shafts)
        {
            var pathArray = pathIds.ToArray();
            // main path must be in form: [shaft, pipe, shaft, pipe, ..., pipe, shaft]
            if (pathArray.Length != 0 && pathArray.Length % 2 == 0)
            {
                MyTraceSource.Error("SewageNetwork Main path must start with shaft and end with shaft (only odd number of elements is possible)");
                throw new SewageNetworkException("SewageNetwork has invalid main path!");
            }

            // After the even-length check, only an empty path or an odd length remains; an empty
            // path leaves the network without a start shaft.
            if (pathArray.Length == 0) return;

            Shaft s = shafts[pathArray[0]];
            bool isSetted = net.TrySetStartShaft(s, false);
            if (!isSetted) throw new SewageNetworkException($"Not possible to set StartShaft of Network {net.Id}");

            int i = 1;
            // Each pass consumes one pipe id and one shaft id. The odd length keeps i+1 in range;
            // for length 5, i starts the passes at 1 and 3.
            while (i < pathArray.Length)
            {
                var p = pipes[pathArray[i]];
                i++;
                s = shafts[pathArray[i]];
                i++;
                net.InsertAfterEndShaft(p, s, false);
            }
        }

        /// <summary>
        /// Loads <see cref="SewageNetwork"/> from NOD. All pipes are loaded from Named Object Dictionary during the method.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public SewageNetwork LoadNetwork(int id)
        {
            // Returns null when the networks container or this network's dictionary is missing;
            // otherwise the dictionaries written by SaveNetwork are expected to exist.
            var net = new SewageNetwork();
            using (var tw = doc.StartTransaction())
            {
                DBDictionary networkNod = tw.NOD.OpenSubDictionary(tw.Tr, KsOptNODEntry, NetworksEntry);
                if (networkNod == null) return null;

                DBDictionary networkDic = networkNod.OpenSubDictionary(tw.Tr, id.ToString());
                if (networkDic == null) return null;

                //Name
                net.Name = networkDic.OpenXrecord(tw.Tr, NetworkNameEntry).Data.AsArray()[0].Value as string;

                Dictionary<int, Pipe> pipes = new Dictionary<int, Pipe>();
                Dictionary<int, Shaft> shafts = new Dictionary<int, Shaft>();

                var dataDic = networkDic.OpenSubDictionary(tw.Tr, NetworkElementsDataEntry);
                var mainElementsDic = dataDic.OpenSubDictionary(tw.Tr, "MainElements");
                var pipesDic = mainElementsDic.OpenSubDictionary(tw.Tr, "Pipes");
                var shaftsDic = mainElementsDic.OpenSubDictionary(tw.Tr, "Shafts");
                
                //Elements
                var loadedPipes = LoadNetworkPipes(tw.Tr, pipesDic);
                // ToDictionary forces the lazy loader, so a failed pipe load throws here, and two
                // pipes with the same Id throw ArgumentException.
                pipes = loadedPipes.ToDictionary(x => x.Id, y => y);

                var loadedShafts = LoadNetworkShafts(tw.Tr, shaftsDic);
                shafts = loadedShafts.ToDictionary(x => x.Id, x => x);

                //Path
                var pathReader = mainElementsDic.OpenXrecordReader(tw.Tr, "Path");
                // The order of the ids is significant, since CreateMainPath reads them as shaft,
                // pipe, …, shaft.
                var pathIds = pathReader.GetAllAs<int>();
                CreateMainPath(net, pathIds, pipes, shafts);
                
                //InputPipes
                var inputPipesDic = dataDic.OpenSubDictionary(tw.Tr, "InputPipes");
                // Input pipes are attached only after the main path exists, because they are
                // loaded into net.
                var inputPipeIds = this.inputPipeNod.GetAllInputPipeIds(tw.Tr, inputPipesDic);
                foreach (var iid in inputPipeIds)
                {
                    inputPipeNod.Load(net, tw.Tr, inputPipesDic, iid);
                }

                //ConnectionPipes
                var conPipesDic = dataDic.OpenSubDictionary(tw.Tr, "ConnectionPipes");
                // Connection pipes come last; their loader looks up the main pipe they hang on
                // through network.GetPipe.
                var conPipeIds = this.connectionPipeNod.GetAllConnectionPipeIds(tw.Tr, conPipesDic);
                foreach (var cpId in conPipeIds)
                {
                    this.connectionPipeNod.Load(net, tw.Tr, conPipesDic, cpId);
                }

                tw.Commit();
            }
            // Id is assigned only after a full load; the early null returns never reach this line.
            net.Id = id;
            return net;
        }

        /// <summary>
        /// Saves or overwrite <see cref="SewageNetwork"/> by its id.
        /// </summary>
        /// <param name="network"></param>
        public void SaveNetwork(SewageNetwork network)
        {
            // All writes to the NOD happen under a document lock.
            using (doc.LockDocument())
            {
                // Set only when the network has no dictionary yet. NetworkAdded is raised with it
                // after the transaction has been committed and disposed.
                NetworkData newNetwork = null;
                using (var tw = doc.StartTransaction())
                {
                    var networksDic = tw.NOD.OpenOrCreateSubDictionary(tw.Tr, KsOptNODEntry, NetworksEntry);

                    //network will be saved under id number equal to network id
                    var networkDic = networksDic.OpenSubDictionary(tw.Tr, network.Id.ToString());
                    if (networkDic == null)
                    {
                        //FIRE ADD EVENT
                        newNetwork = new NetworkData(network.Id, network.Name);

                        //open for write
                        networkDic = networksDic.OpenOrCreateSubDictionary(tw.Tr, network.Id.ToString());
                    }

                    //Name
                    var nameEntry = networkDic.OpenOrCreateXrecord(tw.Tr, NetworkNameEntry);
                    // Overwrites the name as a single Text value, which LoadNetwork and
                    // GetAllNetworks read back.
                    nameEntry.SetData(new TypedValue((int)DxfCode.Text, network.Name));

                    var dataDic = networkDic.OpenOrCreateSubDictionary(tw.Tr, NetworkElementsDataEntry);
                    var mainElementsDic = dataDic.OpenOrCreateSubDictionary(tw.Tr, "MainElements");

                    //Path
                    var pathEntry = mainElementsDic.OpenOrCreateXrecord(tw.Tr, "Path");
                    var pathEntries = network.GetMainPathElements().Select(x => x.Id);
                    // The Path xrecord is overwritten in the order of GetMainPathElements, and
                    // that order is what CreateMainPath expects on load.
                    pathEntry.SetData(pathEntries.Select(x => new TypedValue((int)DxfCode.Int32, x)).ToArray());

                    
                    var mainPipesDic = mainElementsDic.OpenOrCreateSubDictionary(tw.Tr, "Pipes");
                    var mainShaftsDic = mainElementsDic.OpenOrCreateSubDictionary(tw.Tr, "Shafts");
                    var inputPipesDic = dataDic.OpenOrCreateSubDictionary(tw.Tr, "InputPipes");
                    var connectionPipesDic = dataDic.OpenOrCreateSubDictionary(tw.Tr, "ConnectionPipes");

                    //clear
                    Action<DBDictionary> clearDic = (dic) =>
                    {
                        // Keys are copied to a list before any removal, so the dictionary is not
                        // modified while it is being enumerated. Clearing drops elements that have
                        // been removed from the network since the last save.
                        foreach (var key in dic.Cast<DBDictionaryEntry>().Select(x => x.Key).ToList())
                        {
                            dic.Remove(key);
                        }
                    };
                    clearDic(mainPipesDic);
                    clearDic(mainShaftsDic);
                    clearDic(inputPipesDic);
                    clearDic(connectionPipesDic);

                    //main pipes
                    foreach (var p in network.GetMainPathElements().Where(x => x is Pipe))
                    {
                        // Main path pipes and shafts are split by runtime type into separate
                        // dictionaries, mirroring the Pipes and Shafts keys read by LoadNetwork.
                        pipeNod.Save(tw.Tr, mainPipesDic, (Pipe)p);
                    }

                    foreach (var s in network.GetMainPathElements().Where(x => x is Shaft))
                    {
                        shaftNod.Save(tw.Tr, mainShaftsDic, (Shaft)s);
                    }

                    //input pipes
                    foreach (var ip in network.GetAllInputPipes())
                    {
                        inputPipeNod.Save(ip, network, tw, inputPipesDic);
                    }

                    //connection pipes
                    foreach (var cp in network.GetAllConnectionPipes())
                    {
                        // The helper returns false and writes nothing for a pipe without a main
                        // pipe; that result is not used here.
                        connectionPipeNod.Save(cp, network, tw, connectionPipesDic);
                    }

                    tw.Commit();
                }
                if (newNetwork != null)
                    NetworkAdded?.Invoke(newNetwork);
            }
        }

        /// <summary>
        /// Deletes sewage network by its id from NOD
        /// </summary>
        /// <param name="id"></param>
        public void DeleteNetwork(int id)
        {
            using (var tw = doc.StartTransaction())
            {
                var tr = tw.Tr;
                var networksDic = tw.NOD.OpenSubDictionary(tr, KsOptNODEntry, NetworksEntry);
                // Remove needs the dictionary open for write.
                if (!networksDic.IsWriteEnabled) networksDic.UpgradeOpen();

                if (networksDic.Contains(id.ToString()))
                    networksDic.Remove(id.ToString());

                tw.Commit();
            }
            // NetworkDeleted is raised with a null name even when no entry with this id existed.
            var data = new NetworkData(id, null);
            NetworkDeleted?.Invoke(data);
        }

        /// <summary>
        /// Get meta informations about each sewage network (ids and names)
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NetworkData> GetAllNetworks()
        {
            // Results are collected into a list so all reads happen before the transaction is
            // disposed.
            List<NetworkData> networks = new List<NetworkData>();

            using (var tw = doc.StartTransaction())
            {
                var tr = tw.Tr;
                var networksDic = tw.NOD.OpenSubDictionary(tr, KsOptNODEntry, NetworksEntry);
                foreach (var en in networksDic)
                {
                    // Keys that are not integers are skipped, so only numeric network ids are
                    // reported.
                    if (int.TryParse(en.Key, out int networkId))
                    {
                        var networkDic = tw.GetObjectRead<DBDictionary>(en.Value);
                        var nameReader = networkDic.OpenXrecordReader(tr, NetworkNameEntry);
                        networks.Add(new NetworkData(networkId, nameReader.GetString(0)));
                    }
                }

                tw.Commit();
            }
            return networks;
        }

        /// <summary>
        /// Adds the name xrecord, the elements data sub-dictionary and the layout sub-dictionary
        /// only where they are missing, so existing data is kept.
        /// </summary>
        private void PrepareNetworkDictionary(TransactionWrapper tw, DBDictionary networkDic)
        {
            if (!networkDic.Contains(NetworkNameEntry))
                networkDic.OpenOrCreateXrecord(tw, NetworkNameEntry);
            if (!networkDic.Contains(NetworkElementsDataEntry))
                networkDic.OpenOrCreateSubDictionary(tw, NetworkElementsDataEntry);
            if (!networkDic.Contains(NodLayoutBase.LayoutDataEntry))
                networkDic.OpenOrCreateSubDictionary(tw, NodLayoutBase.LayoutDataEntry);
        }
        /// <summary>
        /// Creates the network dictionary if needed, ensures its standard entries and returns its
        /// ObjectId, which stays usable after the transaction ends, unlike the opened DBDictionary.
        /// </summary>
        public ObjectId GetDictionaryForNetwork(int networkId)
        {
            ObjectId networkDicId;
            using(var tw = doc.StartTransaction())
            {
                // The NOD is opened for write because the path below may have to be created.
                tw.NOD.UpgradeOpen();
                var networkDic = GetDictionaryForNetwork(tw, networkId);
                networkDicId = networkDic.ObjectId;
                PrepareNetworkDictionary(tw, networkDic);
                tw.Commit();

            }
            return networkDicId;
        }

        public DBDictionary GetDictionaryForNetwork(TransactionWrapper tw, int networkId)
        {
            // Opens or creates the full path KsOptNODEntry/NetworksEntry/id without adding the
            // standard entries; the caller's transaction owns the returned object.
            return tw.NOD.OpenOrCreateSubDictionary(tw.Tr, KsOptNODEntry, NetworksEntry, networkId.ToString());
        }
        
    }
}
