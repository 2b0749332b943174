/*
 * Writes the horizontal sections of one DA40 axis to a text file. Each section is given to the
 * first writer whose IsMySection accepts it, filled into that writer's buffer and copied out as
 * line data. The last section also yields an extra closing line built from its end values. A
 * second pass formats all collected line data through one reused DA40SectionLineGenerator. An axis
 * with Export set to false writes nothing.
 */
using FileConverter.Models.DA40;
using FileConverter.Models.DA40.Generator;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileConverter.Models.LandXML;
using FileConverter.Services.Converters.LandXML_DA40.Loaders;
using FileConverter.Services.DA40.Models.Loaders.Core;

namespace FileConverter.Services.DA40
{
    internal class DA40Export
    {
        public void Export(DA40Axis axis, string fileName)
        {
            if (!axis.Export) return;
            string[] data = GetData(axis);
            File.WriteAllLines(fileName, data);
        }

        private string[] GetData(DA40Axis axis)
        {
            var lineGenerator = new DA40SectionLineGenerator();
            var lines = new List<string>();

            var writers = new DA40Write[]
            {
                new DA40LineWrite(),
                new DA40ArcWrite(),
                new DA40ClothoideWrite(),
            };

            var dataLines = new List<DA40FileLineData>();
            DA40Section previous = null;
            for (var i = 0; i < axis.Sections.Count; i++)
            {
                var section = axis.Sections[i];

                // Writers are tried in array order and the first one that accepts the section is
                // used. A section type that no writer accepts aborts the export with a
                // DA40Exception.
                var loader = writers.FirstOrDefault(x => x.IsMySection(section));
                if (loader == null) throw new DA40Exception("Loader not found for (" + section.GetType().Name + ")");

                // previous is null for the first section, so that line carries length 0, and every
                // later line carries the length of the section before it. GetLineData returns a
                // copy, so the next Fill does not change lines already stored.
                loader.Fill(previous, section);
                dataLines.Add(loader.GetLineData());

                // For N sections this gives N+1 lines. For example, 3 sections give 4 lines, and
                // the fourth holds the third section's end station, point, direction and length.
                if (i + 1 == axis.Sections.Count)
                {
                    loader.FillEnd(section);
                    dataLines.Add(loader.GetLineData());
                }

                previous = section;
            }

            for (var i = 0; i < dataLines.Count; i++)
            {
                var dataLine = dataLines[i];
                lineGenerator
                    .PrepareLine()
                    .AddAxis(axis.AxisIndex)
                    .AddStation(dataLine.Station)
                    .AddLength(dataLine.Length)
                    .AddArcRadius(dataLine.Radius)
                    .AddClothoideParameterStation(dataLine.ClothoideA)
                    .AddDirectionAngle(dataLine.Direction)
                    .AddPoint(dataLine.Point);

                var line = lineGenerator.GetLine();
                lines.Add(line);
            }

            return lines.ToArray();
        }
    }
}
