/*
 * One LandXML alignment axis: its sections, station range, number, length and vertical profile
 * block.
 */
using FileConverter.Axis.Models;
using FileConverter.Models.LandXML.Profiles;
using System.Collections.Generic;

namespace FileConverter.Models.LandXML
{
    internal class LandXMLAxis
    {
        readonly List<LandXMLSection> sections = new List<LandXMLSection>();
        public IReadOnlyList<LandXMLSection> Sections => sections;
        public  IndexManager IndexManager { get; }

        public string AxisName { get; set; }
        public double StationStart { get; set; }
        public double StationEnd { get; set; }
        public int AxisNumber { get; set; }
        public double Length { get; set; }

        public LandXMLProfileBlock Profiles { get; } = new LandXMLProfileBlock();

        public LandXMLAxis(IndexManager indexManager)
        {
            this.IndexManager = indexManager;
        }

        /// <summary>
        /// Sections is exposed read-only, so every addition passes through here and is numbered in
        /// the IndexManager before being listed. Axes given the same IndexManager share one
        /// numbering.
        /// </summary>
        public void AddSection(LandXMLSection section)
        {
            this.IndexManager.AddSection(section);
            sections.Add(section);
        }
    }
}
