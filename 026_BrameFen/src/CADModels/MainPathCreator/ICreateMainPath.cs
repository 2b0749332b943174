using System.Collections.Generic;
using CadPlugin.RenlaTro.SewageElements;

namespace BrameFen.CADModels.MainPathCreator
{
    /// <summary>
    /// Makes the elements of a new network's main path and its connection pipes (from picked points:
    /// MainPathWithArcs; from blocks: MainPathBlocks; from 3D polylines: MainPathMultiplePoints);
    /// NetworkController.CreateNewNetwork builds the network from them.
    /// </summary>
    public interface ICreateMainPath
    {
        IEnumerable<SewageElement> MainElements { get; }
        void LoadMainPathElements();
        IEnumerable<ConnectionPipeData> GetConnectionPipes();
    }
}
