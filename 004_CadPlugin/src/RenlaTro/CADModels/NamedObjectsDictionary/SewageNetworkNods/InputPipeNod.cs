/*
 * Saves and loads input pipes and their link to network shafts in one given dictionary. It uses
 * two subdictionaries: "Pipes", keyed by pipe id and filled through PipeNod, and "Connections",
 * keyed by end shaft id, where each Xrecord lists the ids of the input pipes that reach that
 * shaft. The start shaft and connection position of each pipe are handed to
 * StartShaftConnectionNod and ConnectionPositionNod on the same dictionary. Save writes
 * connections, start shaft, position and pipe data in that order. Load reads the pipe back, finds
 * the shaft whose list holds its id and registers it in the network through AddInputPipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.Networks.NetworkItems;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    /// <summary>
    /// NOD со входнми трубами
    /// </summary>
    class InputPipeNod
    {
        private PipeNod pipeNod { get; }
        private StartShaftConnectionNod startShaftNod { get; }
        private ConnectionPositionNod positionNod { get; } = new ConnectionPositionNod();

        public InputPipeNod(PipeNod pipe, StartShaftConnectionNod startShaft)
        {
            pipeNod = pipe;
            startShaftNod = startShaft;
        }

        /// <summary>
        /// Each key in "Connections" is a shaft id; int.Parse throws on a key that is not an
        /// integer. Yields nothing when "Connections" is absent.
        /// </summary>
        public IEnumerable<int> GetAllMainShaftIds(Transaction tr, DBDictionary inputPipesDictionary)
        {
            if (!inputPipesDictionary.Contains("Connections"))
                yield break;

            var dic = inputPipesDictionary.OpenSubDictionary(tr, "Connections");
            foreach (var k in dic)
                yield return int.Parse(k.Key);
        }

        /// <summary>
        /// Same as above for pipe ids under "Pipes".
        /// </summary>
        public IEnumerable<int> GetAllInputPipeIds(Transaction tr, DBDictionary inputPipesDictionary)
        {
            if (!inputPipesDictionary.Contains("Pipes"))
                yield break;

            var dic = inputPipesDictionary.OpenSubDictionary(tr, "Pipes");
            foreach (var k in dic)
                yield return int.Parse(k.Key);
        }

        public Pipe Load(SewageNetwork network, Transaction tr, DBDictionary inputPipesDictionary, int inputPipeId)
        {
            // Returns null when the "Pipes" subdictionary or the entry for this pipe is not found.
            var dic = inputPipesDictionary.OpenSubDictionary(tr, "Pipes");
            if (dic == null)
                return null;

            var pipe = pipeNod.Load(tr, dic, inputPipeId);
            if (pipe == null)
                return null;
            
            // Every shaft's list is scanned, and the first list that holds the pipe id wins. A
            // pipe listed under two shafts is therefore attached to whichever comes first in
            // enumeration order.
            var found = false;
            var connectionsDic = inputPipesDictionary.OpenSubDictionary(tr, "Connections");
            foreach (var k in connectionsDic)
            {
                var connectedShaftId = int.Parse(k.Key);
                var reader = connectionsDic.OpenXrecordReader(tr, k.Key);
                // For example, if shaft 7 stores [3, 5] and inputPipeId is 5, shaft 7 is the
                // connected shaft.
                if (reader.GetAllAs<int>().Contains(inputPipeId))
                {
                    var connectedShaft = network.GetShaft(connectedShaftId);
                    var position = positionNod.Load(tr, inputPipesDictionary, inputPipeId);
                    if (position == null)
                    {
                        // A missing position is only logged here and does not stop the load at
                        // this point.
                        MyLog.MyTraceSource.Error($"Connection position not found for connection pipe {inputPipeId}");
                    }
                    var startShaft = startShaftNod.Load(tr, inputPipesDictionary, inputPipeId);
                    if (startShaft == null)
                    {
                        // A missing start shaft, by contrast, stops the load with an exception.
                        throw new ArgumentException("shaft must exist in NOD");
                    }
                    network.AddInputPipe(pipe, connectedShaft, position.Value, startShaft, false);
                    found = true;
                    break;
                }
            }
            // A pipe that exists under "Pipes" but appears in no shaft's list is treated as an
            // inconsistent store and raises an exception instead of returning a detached pipe.
            if(!found)
                throw new global::KSopt.Exceptions.SewageNetworkException("Input pipe was loaded, but no associated shaft found.");

            return pipe;
        }

        public bool Save(Pipe inputPipe, SewageNetwork network, Transaction tr, DBDictionary inputPipesDictionary)
        {
            // Without an end shaft nothing is written and false is returned, so the dictionary
            // stays unchanged.
            var shaft = network.GetEndShaft(inputPipe);
            if (shaft == null)
                return false;
            var shaftId = shaft.Id.ToString();
            // Opened for write because the helpers below create subdictionaries and records in it.
            inputPipesDictionary.UpgradeOpen();

            UpdateConnections(inputPipe, tr, inputPipesDictionary, shaftId);
            startShaftNod.Save(tr, inputPipesDictionary, network.GetConnectionStartShaft(inputPipe), inputPipe.Id);
            positionNod.Save(tr, inputPipesDictionary, network.GetConnectionPosition(inputPipe.Id), inputPipe.Id);
            SavePipe(inputPipe, tr, inputPipesDictionary);
            return true;
        }

        private void SavePipe(Pipe inputPipe, Transaction tr, DBDictionary inputPipesDictionary)
        {
            var pipeKey = inputPipe.Id.ToString();
            var pipesSubdic = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "Pipes");
            // The old pipe entry is removed first so that PipeNod.Save starts from an empty entry.
            // Otherwise segment records with higher numbers would survive when the pipe now has
            // fewer segments.
            if(pipesSubdic.Contains(pipeKey))
                pipesSubdic.Remove(pipeKey);
            pipeNod.Save(tr, pipesSubdic, inputPipe);
        }

        private void UpdateConnections(Pipe inputPipe, Transaction tr, DBDictionary inputPipesDictionary, string shaftId)
        {
            var connectionsSubdic = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "Connections");
            // The shaft's existing list is extended in place. For example, [3, 5] stays [3, 5]
            // when pipe 5 is saved and becomes [3, 5, 9] for pipe 9. This method only adds ids;
            // lists under other shafts are left as they are.
            Xrecord xrec = connectionsSubdic.OpenOrCreateXrecord(tr, shaftId);
            var reader = new XrecordReader(xrec);
            List<int> pipesConnected = reader.GetAllAs<int>().ToList();
            if (!pipesConnected.Contains(inputPipe.Id))
                pipesConnected.Add(inputPipe.Id);
            var rbuilder = new ResultBufferBuilder();
            rbuilder.Add(pipesConnected.ToArray());
            xrec.SetData(rbuilder);
        }
    }
}
