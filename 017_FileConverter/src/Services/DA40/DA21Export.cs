/*
 * Writes the vertical profile points of one LandXML axis to a text file, one text line per point.
 * A single DA21LineGenerator is reused for every point: PrepareLine is called first, then station,
 * height and radius are added, and GetLine returns the finished text.
 */
using FileConverter.Models.DA40;
using FileConverter.Models.DA40.Generator;
using FileConverter.Models.LandXML;
using System.Collections.Generic;
using System.IO;

namespace FileConverter.Services.DA40
{
    internal class DA21Export
    {
        public void Export(LandXMLAxis axis, string fileName)
        {
            // All lines are built in memory before writing, so an axis with no profile points
            // still creates the file, which is then empty.
            string[] data = GetData(axis);
            File.WriteAllLines(fileName, data);
        }

        private string[] GetData(LandXMLAxis axis)
        {
            var lines = new List<string>();
            var lineGenerator = new DA21LineGenerator();
            foreach (var profile in axis.Profiles.Profiles)
            {
                lineGenerator.PrepareLine();
                lineGenerator.AddStation(profile.Station);
                lineGenerator.AddHeight(profile.Height);
                lineGenerator.AddRadius(profile.Radius);
                lines.Add(lineGenerator.GetLine());
            }

            return lines.ToArray();
        }
    }
}
