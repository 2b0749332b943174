/*
 * Stores the connection pipes of a sewage network inside a given dictionary. A "Pipes"
 * sub-dictionary keyed by connection pipe id holds each pipe through PipeNod, and a "Connections"
 * sub-dictionary holds, per main pipe id, an xrecord listing the connection pipe ids attached to
 * it. Start shaft and connection position are kept by their own helper nods in the same
 * dictionary, keyed by connection pipe id. Save writes connections, start shaft, position and then
 * the pipe; Load reads the pipe, finds its main pipe by scanning Connections and attaches it to a
 * network whose main pipes already exist.
 */
using System.Collections.Generic;
using System.Linq;
using MyLog;
using KSopt.Exceptions;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    /// <summary>
    /// Operate with <see cref="Pipe"/> that is connection pipe of <see cref="SewageNetwork"/>
    /// </summary>
    class ConnectionPipeNod
    {
        private PipeNod pipeNod { get; }

        private StartShaftConnectionNod startShaftNod { get; }

        /// <summary>
        /// Unlike the pipe and start-shaft helpers, this position helper is created per instance
        /// and not shared.
        /// </summary>
        private ConnectionPositionNod positionNod { get; } = new ConnectionPositionNod();

        public ConnectionPipeNod(PipeNod pipe, StartShaftConnectionNod startShaft)
        {
            pipeNod = pipe;
            startShaftNod = startShaft;
        }

        /// <summary>
        /// Items are in form: DBDict(id, xrec(connectionPipesIds))
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="connectionPipesDictionary"></param>
        /// <returns></returns>
        public IEnumerable<int> GetAllMainPipeIds(Transaction tr, DBDictionary connectionPipesDictionary)
        {
            // Without a Connections entry the sequence is empty; any key that is not numeric makes
            // int.Parse throw FormatException.
            if (!connectionPipesDictionary.Contains("Connections"))
                yield break;
            var dic = connectionPipesDictionary.OpenSubDictionary(tr, "Connections");
            foreach (var connection in dic)
            {
                yield return int.Parse(connection.Key);
            }
        }

        public IEnumerable<int> GetAllConnectionPipeIds(Transaction tr, DBDictionary connectionPipesDictionary)
        {
            // Yields the ids of stored connection pipes, taken from the keys of the Pipes
            // sub-dictionary.
            if (!connectionPipesDictionary.Contains("Pipes"))
                yield break;
            var dic = connectionPipesDictionary.OpenSubDictionary(tr, "Pipes");
            foreach (var pipe in dic)
            {
                yield return int.Parse(pipe.Key);
            }
        }

        /// <summary>
        /// Returns null when Pipes is absent or the pipe fails to load. It throws when no
        /// Connections list contains the id, because the pipe then has no main pipe to attach to.
        /// </summary>
        public Pipe Load(SewageNetwork network, Transaction tr, DBDictionary connectionPipesDictionary, int connectionPipeId)
        {
            var conPipesDic = connectionPipesDictionary.OpenSubDictionary(tr, "Pipes");
            if (conPipesDic == null) return null;
            
            var pipe = pipeNod.Load(tr, conPipesDic, connectionPipeId);
            if (pipe == null) return null;

            //find pipe to which the conection pipe is connected
            bool isIn = false;
            var pipesDic = connectionPipesDictionary.OpenSubDictionary(tr, "Connections");
            foreach (var cons in pipesDic)
            {
                var mainPipeId = int.Parse(cons.Key);
                var mainPipeReader = pipesDic.OpenXrecordReader(tr, cons.Key);
                var mainPipeIds = mainPipeReader.GetAllAs<int>();

                // The first main pipe whose list contains this id is used, and the scan stops
                // there.
                if (mainPipeIds.Contains(connectionPipeId))
                {
                    var mainPipe = network.GetPipe(mainPipeId);
                    var pos = positionNod.Load(tr, connectionPipesDictionary, connectionPipeId);
                    // A missing position is only logged here; loading carries on.
                    if (pos == null)
                    {
                        MyTraceSource.Error($"Connection position not found for connection pipe {connectionPipeId}");
                    }
                    var startShaft = startShaftNod.Load(tr, connectionPipesDictionary, connectionPipeId);
                    // A default start shaft is used when none was stored for this pipe.
                    if (startShaft == null) startShaft = new ConnectionStartShaft();
                    network.AddConnectionPipe(pipe, mainPipe, (ConnectionPosition)pos, startShaft, false);
                    isIn = true;
                    break;
                }
            }

            if (!isIn) throw new SewageNetworkException("Connection pipe was loaded, but no associated pipe found.");

            return pipe;
        }

        public bool Save(Pipe connectionPipe, SewageNetwork network, Transaction tr ,DBDictionary connectionPipesDictionary)
        {
            // The main pipe is the one the connection pipe ends at; without it the pipe is treated
            // as not being a connection pipe and nothing is written.
            var mainPipe = network.GetEndPipe(connectionPipe);
            if (mainPipe == null)
            {
                //no main pipe is connected, IS NOT CONNECTION PIPE
                return false;
            }

            // Opened for write before the helpers below create or change entries in it.
            connectionPipesDictionary.UpgradeOpen();
            var mainPipeId = mainPipe.Id.ToString();
            UpdateConnections(connectionPipe, tr, connectionPipesDictionary, mainPipeId);
            startShaftNod.Save(tr, connectionPipesDictionary, network.GetConnectionStartShaft(connectionPipe), connectionPipe.Id);
            positionNod.Save(tr, connectionPipesDictionary, network.GetConnectionPosition(connectionPipe.Id), connectionPipe.Id);
            SavePipe(connectionPipe, tr, connectionPipesDictionary);

            return true;
        }

        /// <summary>
        /// Reads the main pipe's id list, adds the connection pipe id once and writes the list
        /// back. Example: with [5] stored, saving pipe 7 gives [5, 7], and saving 7 again leaves
        /// [5, 7].
        /// </summary>
        private void UpdateConnections(Pipe connectionPipe, Transaction tr, DBDictionary connectionPipesDictionary, string pipeId)
        {
            var connectionsDictionary = connectionPipesDictionary.OpenOrCreateSubDictionary(tr, "Connections");

            var connectionEntry = connectionsDictionary.OpenOrCreateXrecord(tr, pipeId);
            var rdr = new XrecordReader(connectionEntry);
            var mainPipeIds = rdr.GetAllAs<int>().ToList();
            if (!mainPipeIds.Contains(connectionPipe.Id)) mainPipeIds.Add(connectionPipe.Id);
            var builder = new ResultBufferBuilder().Add(mainPipeIds.ToArray());
            connectionEntry.SetData(builder);
        }

        private void SavePipe(Pipe connectionPipe, Transaction tr, DBDictionary connectionPipesDictionary)
        {
            var connectionPipeId = connectionPipe.Id.ToString();
            var pipesDictionary = connectionPipesDictionary.OpenOrCreateSubDictionary(tr, "Pipes");

            // Any existing entry for this pipe is removed first, so pipeNod.Save writes a fresh
            // record.
            if (pipesDictionary.Contains(connectionPipeId))
                pipesDictionary.Remove(connectionPipeId);

            pipeNod.Save(tr, pipesDictionary, connectionPipe);
        }
    }
}
