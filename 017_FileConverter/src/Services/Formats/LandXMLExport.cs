/*
 * Serializes a LandXMLStructure to a file. Each axis becomes an Alignment element with a CoordGeom
 * child. When the axis has profiles, a Profile/ProfAlign child is added holding one element per
 * profile point. Each section is written by the first exporter whose SectionType matches it.
 * Numbers are written invariantly with 9 decimals.
 */
namespace FileConverter.Services.Formats
{
	using FileConverter.Axis.Models;
	using FileConverter.Loaders.LandXML;
	using FileConverter.Loaders.LandXML.Core;
	using FileConverter.Models.LandXML;
	using FileConverter.Services.LandXML.Loaders;
	using System;
	using System.Diagnostics;
	using System.Linq;
	using System.Xml.Linq;

	internal class LandXMLExport
	{
		public void SaveToFile(LandXMLStructure landxml, string fileName)
		{

			var xml = new XmlWrapper();

			// Only line, curve and spiral section types can be exported. Sections of any other
			// type are skipped below.
			ExportBase[] exporters = new ExportBase[] {
					new LineExport(),
					new CurveExport(),
					new SpiralExport(),
				};

			var als = xml.AddChild(xml.Root, "Alignments");

			foreach (LandXMLAxis axis in landxml.Axes)
			{
				XElement al = xml.AddChild(als, "Alignment");
				XElement cg = xml.AddChild(al, "CoordGeom");
				XmlHelper.AddAttribute(xml, al, "name", axis.AxisName);
				XmlHelper.AddAttribute(xml, cg, "name", axis.AxisName);

				XmlHelper.AddAttribute(xml, al, "length", DoubleHelper.ToStringInvariant(axis.Length, 9));
				XmlHelper.AddAttribute(xml, al, "staStart", DoubleHelper.ToStringInvariant(axis.StationStart, 9));
				XmlHelper.AddAttribute(xml, al, "desc", "Index: " + axis.AxisNumber.ToString());

				if (axis.Profiles.Profiles.Count > 0)
				{
					XElement prf = xml.AddChild(al, "Profile");
					XElement pro = xml.AddChild(prf, "ProfAlign");
					foreach (var p in axis.Profiles.Profiles)
					{
						string str = null;
						// Unknown profile types are written as "PVI".
						switch (p.Profile)
						{
							case FileConverter.Models.LandXML.Profiles.LandXMLProfileType.PVI:
								str = "PVI";
								break;
							case FileConverter.Models.LandXML.Profiles.LandXMLProfileType.CircCurve:
								str = "CircCurve";
								break;
							case FileConverter.Models.LandXML.Profiles.LandXMLProfileType.ParaCurve:
								str = "ParaCurve";
								break;
							default:
								str = "PVI";
								break;
						}

						// The element text is "station height" separated by a space, which is the
						// layout that ProfileImport splits on.
						string content = $"{DoubleHelper.ToStringInvariant(p.Station, 9)} {DoubleHelper.ToStringInvariant(p.Height, 9)}";
						XElement e = xml.AddChild(pro, str, content);

						// CircCurve carries both radius and length, while ParaCurve carries only a
						// length. A PVI has neither.
						if (p.Profile == FileConverter.Models.LandXML.Profiles.LandXMLProfileType.CircCurve)
						{
							XmlHelper.AddAttribute(xml, e, "radius", p.Radius);
							XmlHelper.AddAttribute(xml, e, "length", p.Length);
						}
						if (p.Profile == FileConverter.Models.LandXML.Profiles.LandXMLProfileType.ParaCurve)
						{
							XmlHelper.AddAttribute(xml, e, "length", p.Length);
						}
					}
				}


				foreach (LandXMLSection section in axis.Sections)
				{
					var exporter = exporters.FirstOrDefault(x => x.SectionType == section.SectionType);
					// A section with no exporter is left out of the file, and only a debug message
					// records it.
					if (exporter == null)
					{
						Debug.WriteLine("Exporter not found");
						continue;
					}

					exporter.SaveSection(xml, section, cg);
				}
			}

			xml.Root.Save(fileName);
		}
	}
}
