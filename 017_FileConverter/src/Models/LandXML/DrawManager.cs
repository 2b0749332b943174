/*
 * Decides which LandXML sections get drawn using two optional filters, both based on the 1-based
 * numbers IndexManager hands out. ReduceTo sets absolute section positions, and ReduceTypeTo sets
 * positions within a section type. A section is drawn only if it passes every filter that has been
 * set; with none set, all sections are drawn.
 */
using System.Collections.Generic;
using System.Linq;
using FileConverter.Axis.Models;
using FileConverter.Axis.Format.LandXML.Models;

namespace FileConverter.Models.LandXML
{
    internal class DrawManager
    {
        public bool DrawDiagnosticsData { get; }
        /// <summary>
        /// Used as a set of absolute positions; the bool value is never read.
        /// </summary>
        readonly Dictionary<int, bool> indexes = new Dictionary<int, bool>();
        readonly Dictionary<LandXMLSectionType, List<int>> sectionTypes;
        readonly IndexManager indexManager;

        public DrawManager(IndexManager indexManager, bool drawDiagnosticsData)
        {
            sectionTypes = new Dictionary<LandXMLSectionType, List<int>>();
            this.indexManager = indexManager;
            DrawDiagnosticsData = drawDiagnosticsData;
        }

        public DrawManager ReduceTypeTo(LandXMLSectionType type, params int[] indexes)
        {
            if(!this.sectionTypes.ContainsKey(type)) this.sectionTypes[type] = new List<int>();
            this.sectionTypes[type].AddRange(indexes);
            return this;
        }

        public DrawManager ReduceTo(params int[] indexes)
        {
            foreach (int i in indexes) this.indexes[i] = true;
            return this;
        }

        public bool IsSectionDrawn(LandXMLSection section)
        {
            if (this.indexes.Any())
            {
                if (!this.indexes.ContainsKey(indexManager.GetAbsoluteIndexOfSection(section)))
                {
                    return false;
                }
            }

            // A type listed with no positions admits all its sections, and once any type is
            // listed, sections of unlisted types are dropped. For example, ReduceTypeTo(t, 2)
            // alone draws only the second section of type t.
            if (sectionTypes.ContainsKey(section.SectionType))
            {
                var entries = sectionTypes[section.SectionType];
                if (entries.Any())
                {
                    if (!entries.Contains(indexManager.GetTypeIndexOfSection(section)))
                    {
                        return false;
                    }
                }
            }
            else if(sectionTypes.Any())
            {
                return false;
            }

            return true;
        }
    }
}
