/*
 * Holds one block file's name and full path, plus lists meant to hold its attribute definitions
 * and other entities.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;

namespace MyBlocks
{
    public class SingleBlockBCAD
    {
        
        public String BlockName;
        public String FullBlockPath;
        public List<AttributeDefinition> Attributes;
        public List<Entity> NonAttributes;


        public SingleBlockBCAD(String name, String path)
        {
            BlockName = name;
            // The full path is path + name joined directly, so path must end with a separator.
            FullBlockPath = path + name;
            Attributes = new List<AttributeDefinition>();
            NonAttributes = new List<Entity>();
        }
    }
}
