/*
 * Locates vehicle block drawings in a folder under the common program files directory, one .dwg
 * per vehicle, named exactly like the builder's Name. The constructor caches the file names, so
 * BlocksExist reflects the folder as of construction or the last RefreshBlocks. GetBlockPath
 * checks the disk on each call and returns null if the folder or the file is missing.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders.TruckBuilders;
using Autotrack.Models.VehicleBuilders.Builders.TrailerBuilders;
using System;

namespace Autotrack.Models.Blocks
{
    public class VehicleBlockManager
    {
        private HashSet<string> blockNames = new HashSet<string>();
        public VehicleBlockManager()
        {
            RefreshBlocks();
        }
        public bool BlocksExist(ComplexBuilder builder)
        {
            // A combination without a truck never has a block, whatever its name.
            if (builder.TruckBuilder == null)
                return false;
            if (!blockNames.Contains(builder.Name))
                return false;
            return true;
        }

        private string getBlockDirectoryPath()
        {
            string str = System.Environment.GetFolderPath(
System.Environment.SpecialFolder.CommonProgramFiles);

            str += "\\TALNORIO Blöcke\\Vehicles\\";
            return str;
        }

        public string GetBlockPath(ComplexBuilder builder)
        {
            string preStr = getBlockDirectoryPath();
            if (!Directory.Exists(preStr))
                return null;

            string name = builder.Name;
            string path = preStr + name + ".dwg";
            if (!File.Exists(path))
                return null;
            return path;
        }

        public string GetBlockName(ComplexBuilder builder) => builder.Name;

        public void RefreshBlocks()
        {
            string preStr = getBlockDirectoryPath();
            if (!Directory.Exists(preStr))
            {
                blockNames = new HashSet<string>();
                return;
            }
            // Names come from file names without the extension, so Truck.dwg registers 'Truck'.
            // The HashSet's default comparer makes lookups case-sensitive.
            var files = Directory.GetFiles(preStr, "*.dwg");
            var names = files.Select(x => Path.GetFileNameWithoutExtension(x)).ToList();
            blockNames = new HashSet<string>(names);

        }
    }
}
