/*
 * Root of an imported LandXML model: the source file name, empty by default, and its axes.
 */
using System.Collections.Generic;

namespace FileConverter.Models.LandXML
{
    internal class LandXMLStructure
    {
        public string SourceFileName { get; }
        public List<LandXMLAxis> Axes { get; } = new List<LandXMLAxis>();
        public LandXMLStructure(string sourceFileName = "")
        {
            SourceFileName = sourceFileName;
        }
    }
}
