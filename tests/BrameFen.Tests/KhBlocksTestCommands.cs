using Autodesk.AutoCAD.Runtime;

namespace BrameFen.Tests
{
    /// <summary>
    /// The test plug-in's part for the network's KH-Neu blocks: the editor's drawing
    /// settings with the KH-Neu blocks switched on, for the first stored network.
    /// </summary>
    public class KhBlocksTestCommands
    {
        /// <summary>The first stored network drawn with its KH-Neu blocks (its drawing settings changed).</summary>
        [CommandMethod("CPKSKHBLOCKS")]
        public static void KhBlocks()
        {
            var (mgr, network) = KsoptTestCommands.FirstNetwork();
            var settings = mgr.GetSettings(network.Id);
            settings.DrawKSNeuBlocks = true;
            mgr.UpdateSettings(network, settings);
        }
    }
}
