/*
 * Persists the connection pipes of a sewage network and the link from each to the main pipe it
 * joins. Inside the given dictionary, "Pipes" holds each connection pipe's data keyed by its id.
 * "Connections" holds, per main pipe id, an xrecord listing the ids of connection pipes attached
 * to it. The start shaft and connection position are stored per connection pipe id by two helper
 * stores. Save writes all four parts. Load rebuilds the pipe, finds the main pipe whose list
 * contains it and registers it with the network together with its position and start shaft.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using System.Collections.Generic;
using System.Linq;
using KSopt.Exceptions;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    class ConnectionPipeNod
    {
        /// <summary>
        /// Pipe data goes through pipeNod and start shafts through startShaftNod, both supplied by
        /// the caller; positions use an instance created here.
        /// </summary>
        private PipeNod pipeNod { get; }
        private StartShaftConnectionNod startShaftNod { get; }

        private ConnectionPositionNod positionNod { get; } = new ConnectionPositionNod();
        public ConnectionPipeNod(PipeNod pipe, StartShaftConnectionNod startShaft)
        {
            pipeNod = pipe;
            startShaftNod = startShaft;
        }

        /// <summary>
        /// As an iterator, this reads nothing until it is enumerated, so the transaction must still
        /// be open then. Keys must be integer strings or int.Parse throws; the same holds for the
        /// next method.
        /// </summary>
        public IEnumerable<int> GetAllMainPipeIds(Transaction tr, DBDictionary connectionPipesDictionary)
        {
            if (!connectionPipesDictionary.Contains("Connections")) yield break;
            DBDictionary dic = connectionPipesDictionary.OpenSubDictionary(tr, "Connections");
            foreach (var item in dic)
                yield return int.Parse(item.Key);
        }

        public IEnumerable<int> GetAllConnectionPipeIds(Transaction tr, DBDictionary connectionPipesDictionary)
        {
            if (!connectionPipesDictionary.Contains("Pipes")) yield break;
            DBDictionary dic = connectionPipesDictionary.OpenSubDictionary(tr, "Pipes");
            foreach (var item in dic)
                yield return int.Parse(item.Key);
        }

        /// <summary>
        /// Returns null when there is no Pipes section or the pipe data does not load, and throws
        /// when the pipe loads but no main pipe lists it. The first main pipe whose list contains
        /// the id is used.
        /// </summary>
        public Pipe Load(SewageNetwork network, Transaction tr, DBDictionary connectionPipesDictionary, int connectionPipeId)
        {
            DBDictionary pipeDic = connectionPipesDictionary.OpenSubDictionary(tr, "Pipes");
            if (pipeDic == null) return null;

            Pipe connectionPipe = pipeNod.Load(tr, pipeDic, connectionPipeId);
            if (connectionPipe == null) return null;

            bool loaded = false;
            DBDictionary connectionsDictionary = connectionPipesDictionary.OpenSubDictionary(tr, "Connections");
            foreach (var item in connectionsDictionary)
            {
                int pipeId = int.Parse(item.Key);

                //get pipes to connect
                XrecordReader reader = connectionsDictionary.OpenXrecordReader(tr, item.Key);
                
                var entries = reader.GetAllAs<int>();
                if(entries.Contains(connectionPipeId))
                {
                    // The main pipe is taken from the network by id, not read from this
                    // dictionary.
                    Pipe pipe = network.GetPipe(pipeId);
                    ConnectionPosition? position = positionNod.Load(tr, connectionPipesDictionary, connectionPipeId);
                    if(!position.HasValue)
                    {
                        MyLog.MyTraceSource.Error($"Connection position not found for connection pipe {connectionPipeId}");
                    }
                    Shaft startShaft = startShaftNod.Load(tr, connectionPipesDictionary, connectionPipeId);
                    // A connection pipe with no stored start shaft is registered with a FakeShaft
                    // instead of null.
                    if(startShaft == null)
                        startShaft = new FakeShaft();
                    network.AddConnectionPipe(connectionPipe, pipe, position.Value, startShaft, false);
                    loaded = true;
                    break;
                }
            }
            if (!loaded) throw new SewageNetworkException("Connection pipe was loaded, but no associated pipe found.");
            return connectionPipe;
        }

        /// <summary>
        /// Returns false and writes nothing when the network reports no end pipe for the connection
        /// pipe.
        /// </summary>
        public bool Save(Pipe connectionPipe, SewageNetwork network, Transaction tr, DBDictionary connectionPipesDictionary)
        {
            Pipe pipe = network.GetEndPipe(connectionPipe);
            if(pipe == null) return false;

            // Opened for write because the sub-dictionaries below may be created or changed.
            connectionPipesDictionary.UpgradeOpen();

            var pipeId = pipe.Id.ToString();
            UpdateConnections(connectionPipe, tr, connectionPipesDictionary, pipeId);

            startShaftNod.Save(tr, connectionPipesDictionary, network.GetConnectionStartShaft(connectionPipe), connectionPipe.Id);
            positionNod.Save(tr, connectionPipesDictionary, network.GetConnectionPosition(connectionPipe.Id), connectionPipe.Id);
            SavePipe(connectionPipe, tr, connectionPipesDictionary);

            return true;
        }

        private void UpdateConnections(Pipe connectionPipe, Transaction tr, DBDictionary connectionPipesDictionary, string pipeId)
        {
            DBDictionary dic = connectionPipesDictionary.OpenOrCreateSubDictionary(tr, "Connections");
            // The connection pipe belongs to only one main pipe, so it is dropped from every other
            // main pipe's list.
            foreach (string key in dic.Cast<DBDictionaryEntry>().Select(e => e.Key).ToList())
            {
                if (key == pipeId) continue;
                Xrecord otherRecord = dic.OpenOrCreateXrecord(tr, key);
                List<int> otherIds = new XrecordReader(otherRecord).GetAllAs<int>().ToList();
                // Example: moving connection pipe 7 from main pipe 3 to main pipe 5 turns
                // Connections/3 from [7, 9] into [9] here, and the steps below add 7 to
                // Connections/5.
                if (otherIds.Remove(connectionPipe.Id))
                    otherRecord.SetData(new ResultBufferBuilder().Add(otherIds.ToArray()));
            }
            Xrecord xRecord = dic.OpenOrCreateXrecord(tr, pipeId);

            var xr = new XrecordReader(xRecord);
            List<int> allPipesAssociated = xr.GetAllAs<int>().ToList();
            // This check keeps repeated saves from listing the same connection pipe twice under
            // its main pipe.
            if (!allPipesAssociated.Contains(connectionPipe.Id))
                allPipesAssociated.Add(connectionPipe.Id);

            xRecord.SetData(new ResultBufferBuilder().Add(allPipesAssociated.ToArray()));
        }

        private void SavePipe(Pipe connectionPipe, Transaction tr, DBDictionary connectionPipesDictionary)
        {
            string id = connectionPipe.Id.ToString();

            DBDictionary pipeCollection = connectionPipesDictionary.OpenOrCreateSubDictionary(tr, "Pipes");

            // Dropping the old entry first means the pipe data goes into a fresh entry instead of
            // over what an earlier save left.
            if (pipeCollection.Contains(id)) pipeCollection.Remove(id);
            pipeNod.Save(tr, pipeCollection, connectionPipe);
        }
    }
}
