/*
 * Stores input pipes, the pipes joined to a main shaft, in an input-pipes dictionary with four
 * parts. Pipes holds each pipe's data through PipeNod. Connections maps each main-shaft id to an
 * Xrecord listing the ids of the input pipes attached to it. StartShafts holds each pipe's start
 * shaft through StartShaftConnectionNod, and ConnectionPositions holds where the pipe meets the
 * shaft through ConnectionPositionNod. Save fills all four for one pipe; Load reads the pipe back,
 * scans Connections for the shaft that lists it, and registers it with the network again.
 */
using KSopt.Exceptions;
using MyLog;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.Networks.NetworkItems;
using CadPlugin.RenlaTro.SewageElements;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    internal class InputPipeNod
    {
        private PipeNod pipeNod { get; }
        private StartShaftConnectionNod startShaftNod { get; }
        /// <summary>
        /// Unlike the other two helpers, the position helper needs nothing from outside and is
        /// created here.
        /// </summary>
        private ConnectionPositionNod positionNod { get; } = new ConnectionPositionNod();

        public InputPipeNod(PipeNod pipe, StartShaftConnectionNod startShaft)
        {
            pipeNod = pipe;
            startShaftNod = startShaft;
        }

        /// <summary>
        /// Yields nothing when Connections has not been created yet; each key is a shaft id written
        /// by UpdateConnections, and a non-numeric key makes int.Parse throw.
        /// </summary>
        public IEnumerable<int> GetAllMainShaftIds(Transaction tr, DBDictionary inputPipesDictionary)
        {
            if (!inputPipesDictionary.Contains("Connections")) yield break;

            DBDictionary dic = inputPipesDictionary.OpenSubDictionary(tr, "Connections");
            foreach (DBDictionaryEntry entry in dic)
            {
                yield return int.Parse(entry.Key);
            }
        }

        /// <summary>
        /// Yields nothing when Pipes does not exist; each key is a pipe id written by SavePipe.
        /// </summary>
        public IEnumerable<int> GetAllInputPipeIds(Transaction tr, DBDictionary inputPipesDictionary)
        {
            if (!inputPipesDictionary.Contains("Pipes")) yield break;

            DBDictionary dic = inputPipesDictionary.OpenSubDictionary(tr, "Pipes");
            foreach (DBDictionaryEntry entry in dic)
            {
                yield return int.Parse(entry.Key);
            }
        }

        /// <summary>
        /// Returns null when Pipes or the pipe's entry is missing, and throws when the pipe is
        /// stored but no Connections record lists it.
        /// </summary>
        public Pipe Load(SewageNetwork network, Transaction tr, DBDictionary inputPipesDictionary, int inputPipeId)
        {
            DBDictionary pipesDic = inputPipesDictionary.OpenSubDictionary(tr, "Pipes");
            if (pipesDic == null) return null;

            var inputPipe = pipeNod.Load(tr, pipesDic, inputPipeId);
            if (inputPipe == null) return null;

            bool found = false;
            // Connections is keyed by shaft, not by pipe, so every record is read until one lists
            // the pipe. For example, if shaft 5 holds [3, 7], loading pipe 7 stops at shaft 5.
            DBDictionary connectionsDic = inputPipesDictionary.OpenSubDictionary(tr, "Connections");
            foreach (DBDictionaryEntry entry in connectionsDic)
            {
                var shaftId = int.Parse(entry.Key);
                var reader = connectionsDic.OpenXrecordReader(tr, entry.Key);
                var inputPipeIds = reader.GetAllAs<int>();
                if (inputPipeIds.Contains(inputPipeId))
                {
                    var mainShaft = network.GetShaft(shaftId);

                    var connectionPosition = positionNod.Load(tr, inputPipesDictionary, inputPipeId);
                    // A missing position is logged rather than thrown here.
                    if (!connectionPosition.HasValue)
                    {
                        var err = $"Connection position not found for connection pipe {inputPipeId}";
                        MyTraceSource.Error(err);
                    }

                    // Unlike the position, a missing start shaft stops the load, because
                    // AddInputPipe is given the shaft directly.
                    var startShaft = startShaftNod.Load(tr, inputPipesDictionary, inputPipeId);
                    if (startShaft == null)
                        throw new ArgumentException("shaft must exist in NOD");

                    network.AddInputPipe(
                        inputPipe,
                        mainShaft,
                        connectionPosition.Value,
                        startShaft, false);
                    found = true;
                    // Only the first shaft whose list contains the pipe is used.
                    break;
                }
            }

            if (!found)
                throw new SewageNetworkException("Input pipe was loaded, but no associated shaft found.");

            return inputPipe;
        }

        /// <summary>
        /// Returns false and writes nothing when the network has no end shaft for the pipe; that
        /// shaft's id becomes the Connections key.
        /// </summary>
        public bool Save(Pipe inputPipe, SewageNetwork network, Transaction tr, DBDictionary inputPipesDictionary)
        {
            Shaft endShaft = network.GetEndShaft(inputPipe);
            if (endShaft == null) return false;

            string shaftId = endShaft.Id.ToString();

            // The dictionary is switched to write mode before any sub-dictionary is created or
            // changed under it.
            inputPipesDictionary.UpgradeOpen();
            UpdateConnections(inputPipe, tr, inputPipesDictionary, shaftId);
            startShaftNod.Save(tr, inputPipesDictionary, network.GetConnectionStartShaft(inputPipe), inputPipe.Id);
            positionNod.Save(tr, inputPipesDictionary, network.GetConnectionPosition(inputPipe.Id), inputPipe.Id);

            SavePipe(inputPipe, tr, inputPipesDictionary);

            return true;
        }

        /// <summary>
        /// The pipe's old entry is removed before PipeNod.Save, so segment entries from an earlier
        /// save with more segments do not remain beside the new ones.
        /// </summary>
        private void SavePipe(Pipe inputPipe, Transaction tr, DBDictionary inputPipesDictionary)
        {
            string sInputPipeId = inputPipe.Id.ToString();
            var pipesDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "Pipes");
            if (pipesDictionary.Contains(sInputPipeId))
                pipesDictionary.Remove(sInputPipeId);

            pipeNod.Save(tr, pipesDictionary, inputPipe);
        }

        private void UpdateConnections(Pipe inputPipe, Transaction tr, DBDictionary inputPipesDictionary, string shaftId)
        {
            // The shaft's list is read, extended and written back in full. Saving pipe 7 to shaft
            // 5 holding [3] gives [3, 7], and saving it again leaves [3, 7].
            var connectionsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "Connections");
            var connectionRecord = connectionsDictionary.OpenOrCreateXrecord(tr, shaftId);
            var connectionReader = new XrecordReader(connectionRecord);

            List<int> inputPipeIds = connectionReader.GetAllAs<int>().ToList();
            if (!inputPipeIds.Contains(inputPipe.Id))
                inputPipeIds.Add(inputPipe.Id);

            var rbb = new ResultBufferBuilder().Add(inputPipeIds.ToArray());
            connectionRecord.SetData(rbb);
        }
    }
}
