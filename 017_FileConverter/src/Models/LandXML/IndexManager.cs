/*
 * Numbers sections in the order they are added, both overall and within their section type, keyed
 * by each section's Index. Numbers start at 1, and a lookup for a section never added throws
 * KeyNotFoundException.
 */
using FileConverter.Axis.Format.LandXML.Models;
using FileConverter.Axis.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileConverter.Models.LandXML
{
    internal class IndexManager
    {
        private readonly Dictionary<LandXMLSectionType, Dictionary<int, int>> sectionByTypeIndex;
        readonly Dictionary<int, int> sectionIndex = new Dictionary<int, int>();
        public int TotalSections => sectionIndex.Count;

        public IndexManager()
        {
            // One inner dictionary per enum value is made up front, so type lookups never miss.
            sectionByTypeIndex = Enum.GetValues(typeof(LandXMLSectionType)).Cast<LandXMLSectionType>()
                .ToDictionary(x => x, x => new Dictionary<int, int>());
        }

        public int GetTotalSectionOf(LandXMLSectionType type)
        {
            return sectionByTypeIndex[type].Count;
        }

        public int GetAbsoluteIndexOfSection(LandXMLSection section)
        {
            return sectionIndex[section.Index];
        }

        public int GetTypeIndexOfSection(LandXMLSection section)
        {
            var bytype = sectionByTypeIndex[section.SectionType];
            return bytype[section.Index];
        }

        public void AddSection(LandXMLSection section)
        {
            // Count is read before the new key is inserted, so the first section gets 1. Re-adding
            // an existing Index overwrites its number with Count + 1 without growing Count.
            sectionIndex[section.Index] = sectionIndex.Count + 1;
            var a = sectionByTypeIndex[section.SectionType];
            a[section.Index] = a.Count + 1;
        }
    }
}
