/*
 * Stores each input pipe's start shaft under StartShafts, in a sub-dictionary named by the pipe id
 * that holds one shaft entry written by ShaftNod. Save clears that pipe's sub-dictionary before
 * writing. This leaves a single key, so Load can take the first key as the shaft id.
 */
using CadPlugin.RenlaTro.SewageElements;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.SewageNetworkNods
{
    internal class StartShaftConnectionNod
    {
        private ShaftNod shaftNod { get; }

        public StartShaftConnectionNod(ShaftNod shaft)
        {
            shaftNod = shaft;
        }

        public Shaft Load(
            Transaction tr,
            DBDictionary inputPipesDictionary,
            int pipeId)
        {
            string sPipeId = pipeId.ToString();
            DBDictionary startShaftsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "StartShafts");
            if (startShaftsDictionary == null) return null;

            DBDictionary pipeStartShaftDictionary = startShaftsDictionary.OpenSubDictionary(tr, sPipeId);
            // Returns null when nothing was saved for this pipe.
            if (pipeStartShaftDictionary == null) return null;

            // The keys are read through IDictionary, and the first one, such as "42", is parsed as
            // the shaft id and passed to ShaftNod.Load with this same sub-dictionary. An empty
            // sub-dictionary makes First throw.
            var keys = ((System.Collections.IDictionary)pipeStartShaftDictionary).Keys;

            int id = int.Parse(keys.Cast<string>().First());
            var shaft = shaftNod.Load(tr, pipeStartShaftDictionary, id);

            return shaft;
        }

        public void Save(
            Transaction tr,
            DBDictionary inputPipesDictionary,
            Shaft shaft,
            int pipeId)
        {
            string sPipeId = pipeId.ToString();
            DBDictionary startShaftsDictionary = inputPipesDictionary.OpenOrCreateSubDictionary(tr, "StartShafts");
            // Removing the old entry drops any shaft saved earlier for this pipe, such as one with
            // a different id, so only the new one remains.
            if (startShaftsDictionary.Contains(sPipeId))
                startShaftsDictionary.Remove(sPipeId);

            DBDictionary pipeStartShaftDictionary = startShaftsDictionary.OpenOrCreateSubDictionary(tr, sPipeId);
            shaftNod.Save(tr, pipeStartShaftDictionary, shaft);
        }
    }
}
