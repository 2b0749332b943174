using System.Collections.Generic;
using System.Windows.Forms;
using MyBlocks;

namespace _123ASCII
{
    /// <summary>
    /// The import's entry: step 1 (load and split the file), then the mask (column assignment).
    /// The result stays here for the caller to draw.
    /// </summary>
    public static class Program
    {
        /// <summary>The drawing's linetypes, offered for the connection lines.</summary>
        public static List<string> LineTypes = new List<string>();

        public static _123ASCIIController ASCIIController { get; private set; }

        public static MaskController MyMaskController { get; private set; }

        /// <summary>True when the user went through both steps with OK.</summary>
        public static bool ShowDialog(BlockManager blockManager, List<string> layers, List<string> linetypes)
        {
            LineTypes = linetypes;
            ASCIIController = FileLoadAndFormatting.LoadFile();
            if (ASCIIController == null)
                return false;

            using (var mask = new MaskControl.MaskManager(blockManager, layers, ASCIIController))
            {
                if (mask.ShowDialog() != DialogResult.OK)
                    return false;
            }
            MyMaskController = MaskControl.MaskManager.MaskControl;
            ASCIIController.CreateLineData(MyMaskController);
            return true;
        }
    }
}
