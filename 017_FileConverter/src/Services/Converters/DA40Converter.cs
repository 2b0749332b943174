/*
 * Converts whole alignments between LandXML and DA40 models. It walks each structure axis by axis
 * and each axis section by section, handing every section to the converter for its type.
 * Axis-level values are copied directly.
 */
using FileConverter.Axis.Models;
using FileConverter.Models.DA40;
using FileConverter.Models.LandXML;
using FileConverter.Services.Converters.LandXML_DA40.SectionConverters;

namespace FileConverter.Services.Converters
{
    internal class DA40Converter
    {
        public DA40Structure LandXMlToDA40(LandXMLStructure landxml)
        {
            DA40Structure da40 = new DA40Structure();
            foreach (var axis in landxml.Axes)
            {
                // Delegates to the single-axis overload.
                var da40axis = LandXMlToDA40(axis);
                da40.Axes.Add(da40axis);
            }

            return da40;
        }

        /// <summary>
        /// Output sections keep the input order. A section that is not a line, curve or spiral is
        /// left out without error.
        /// </summary>
        public DA40Axis LandXMlToDA40(LandXMLAxis axis)
        {
            DA40Axis da40 = new DA40Axis
            {
                AxisName = axis.AxisName,
                AxisIndex = axis.AxisNumber,
                Length = axis.Length,
                StationStart = axis.StationStart,
                StationEnd = axis.StationEnd
            };

            // The shown converters keep no state between calls, so one instance of each serves
            // every section of the axis.
            var lineConverter = new LineConverter();
            var curveConverter = new CurveConverter();
            var clothoideConverter = new ClothoideConverter();

            foreach (var section in axis.Sections)
            {
                // The type checks are independent ifs, but a section matches at most one of the
                // three types, so it is added at most once.
                if (section is LandXMLSectionLine line)
                {
                    var da40Line = lineConverter.Convert(line);
                    da40.Sections.Add(da40Line);
                }

                if (section is LandXMLSectionCurve curve)
                {
                    var da40Curve = curveConverter.Convert(curve);
                    da40.Sections.Add(da40Curve);
                }

                if (section is LandXMLSectionSpiral spiral)
                {
                    var da40Clothoide = clothoideConverter.Convert(spiral);
                    da40.Sections.Add(da40Clothoide);
                }
            }

            return da40;
        }

        #region da40 to landxml

        /// <summary>
        /// Builds a new LandXML structure. Each axis is created with the given IndexManager, and
        /// sections are attached through AddSection instead of being added to a list directly.
        /// </summary>
        public LandXMLStructure DA40ToLandXML(DA40Structure da40, IndexManager indexManager)
        {
            LandXMLStructure landxml = new LandXMLStructure("");

            foreach (var axis in da40.Axes)
            {
                // The DA40 axis name is not carried over; a name is built from the index. For
                // example, index 3 becomes "From DA40 - 3".
                var landxmlaxis = new LandXMLAxis(indexManager)
                {
                    AxisName = $"From DA40 - {axis.AxisIndex}",
                    AxisNumber = axis.AxisIndex,
                    Length = axis.Length,
                    StationStart = axis.StationStart,
                    StationEnd = axis.StationEnd
                };

                // The axis is added to the structure before its sections are converted. Sections
                // are filled in through the same object reference afterwards.
                landxml.Axes.Add(landxmlaxis);

                var lineConverter = new LineConverter();
                var curveConverter = new CurveConverter();
                var clothoideConverter = new ClothoideConverter();

                // As in the other direction, sections of any other type are skipped.
                foreach (var section in axis.Sections)
                {
                    if (section is DA40Line line)
                    {
                        var landxmlLine = lineConverter.Convert(line);
                        landxmlaxis.AddSection(landxmlLine);
                    }

                    if (section is DA40Curve curve)
                    {
                        var landxmlCurve = curveConverter.Convert(curve);
                        landxmlaxis.AddSection(landxmlCurve);
                    }

                    if (section is DA40Clothoide spiral)
                    {
                        var landxmlClothoide = clothoideConverter.Convert(spiral);
                        landxmlaxis.AddSection(landxmlClothoide);
                    }
                }
            }

            return landxml;
        }

        #endregion da40 to landxml
    }
}
