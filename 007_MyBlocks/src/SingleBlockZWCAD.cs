/*
 * Holds a block file's name and full path, plus lists for its attribute definitions and for its
 * other entities.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;

namespace MyBlocks
{
    public class SingleBlockZWCAD
    {
        
        public String BlockName;
        public String FullBlockPath;
        public List<AttributeDefinition> Attributes;
        public List<Entity> NonAttributes;


        /// <summary>
        /// Both lists start empty, so readers never see null here.
        /// </summary>
        public SingleBlockZWCAD(String name, String path)
        {
            BlockName = name;
            FullBlockPath = path + name;
            Attributes = new List<AttributeDefinition>();
            NonAttributes = new List<Entity>();
        }
    }
}
