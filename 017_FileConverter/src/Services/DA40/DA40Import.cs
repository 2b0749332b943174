/*
 * Reads a DA40 text file into a structure of axes made of line, arc and clothoid sections.
 * LoadLines turns each text line into DA40FileLineData through DA40LineReader. LoadSections pairs
 * each line with the following line of the same axis and lets the first matching reader build a
 * section that spans the two. CreateStructure then groups the sections by axis number into
 * DA40Axis objects.
 */
using FileConverter.Helpers;
using FileConverter.Models.DA40;
using FileConverter.Models.LandXML;
using FileConverter.Services.DA40.Models.Loaders.Core;
using FileConverter.Services.Formats;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.DA40
{
    internal class DA40Import
    {
        public DA40Structure Import(Document doc, string fileName)
        {
            var fileLines = LoadLines(fileName);
            var sections = LoadSections(fileLines);
            return CreateStructure(sections);
        }

        private static DA40Structure CreateStructure(List<(int, DA40Section)> sections)
        {
            var structure = new DA40Structure();

            // GroupBy keeps the order in which axis numbers first appear and the order of sections
            // within each group, so First and Last give the axis start and end stations. Lines of
            // one axis that are separated in the file still end up in the same group.
            var secGroups = sections.GroupBy(x => x.Item1);
            foreach (var secGroup in secGroups)
            {
                var secGroupSections = secGroup.Select(x => x.Item2).ToList();
                // The axis length is the sum of its section lengths; for example, sections of 100
                // and 50.5 give 150.5.
                var length = secGroupSections.Sum(x => x.Length);

                var start = secGroupSections.First().StartStation;
                var end = secGroupSections.Last().EndStation;

                var axis = new DA40Axis
                {
                    AxisIndex = secGroup.Key,
                    Export = true,
                    StationStart = start,
                    StationEnd = end,
                    Length = length
                };

                axis.Sections.AddRange(secGroupSections);
                structure.Axes.Add(axis);
            }

            return structure;
        }

        private static List<(int, DA40Section)> LoadSections(List<DA40FileLineData> lines)
        {
            var readers = new DA40Read[]
            {
                 new DA40LineRead(),
                 new DA40ArcRead(),
                 new DA40ClothoideRead()
            };

            var sectionsRaw = new List<(int, DA40Section)>();
            // The loop stops before the last line because each section needs a following line for
            // its end values. A file with 0 or 1 lines produces no sections.
            for (var i = 0; i < lines.Count - 1; i++)
            {
                DA40FileLineData current = lines[i];
                DA40FileLineData next = lines[i + 1];
                // The last line of an axis only ends its last section.
                if (next.Axis != current.Axis) continue;

                // The reader tests on radius and clothoid parameter do not overlap. Radius 0 with
                // A 0 gives a line, radius -300 with A 0 gives a counter-clockwise arc, and any
                // nonzero A gives a clothoid.
                var loader = readers.FirstOrDefault(x => x.IsMySection(current));
                if (loader == null)
                {
                    throw new DA40FormatException($"Reader for line {i} not found!");
                }

                var section = loader.ReadSection(current, next);
                sectionsRaw.Add((current.Axis, section));
            }

            return sectionsRaw;
        }

        private static List<DA40FileLineData> LoadLines(string fileName)
        {
            // Every text line becomes one DA40FileLineData, and DA40LineReader receives both the
            // text and its zero-based line number. Direction and point are stored in 2D.
            var lines = File.ReadAllLines(fileName);
            var fileLines = new List<DA40FileLineData>();
            for (var lineNumber = 0; lineNumber < lines.Length; lineNumber++)
            {
                string line = lines[lineNumber];
                var helper = new DA40LineReader(line, lineNumber);

                DA40FileLineData lineData = new DA40FileLineData()
                {
                    Axis = helper.GetAxisNumber(),
                    Station = helper.GetStation(),
                    Length = helper.GetLength(),
                    Radius = helper.GetRadius(),
                    ClothoideA = helper.GetClothoideA(),
                    Direction = helper.GetDirection().To2d(),
                    Point = helper.GetPoint().To2d()
                };

                fileLines.Add(lineData);
            }

            System.Diagnostics.Debug.WriteLine("Loaded " + lines.Length + " lines.");
            return fileLines;
        }
    }
}
