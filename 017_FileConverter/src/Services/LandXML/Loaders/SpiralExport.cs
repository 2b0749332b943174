/*
 * Writes a spiral section as a LandXML "Spiral" element of type clothoid. It adds the shared
 * attributes with separate start and end directions, a PI child point, and the rotation as "cw" or
 * "ccw". It then writes the start and end radii, using "INF" where the clothoid flags an infinite
 * radius, followed by the constant and theta.
 */
using FileConverter.Axis.Format.LandXML.Models;
using FileConverter.Axis.Models;
using FileConverter.Loaders.LandXML.Core;
using FileConverter.Services.Formats;
using System;
using System.Xml.Linq;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.LandXML.Loaders
{
	internal class SpiralExport : ExportBase
	{
		public override LandXMLSectionType SectionType => LandXMLSectionType.Spiral;

		public override void SaveSection(XmlWrapper xml, LandXMLSection section, XElement parent)
		{
			// A section of another type returns with nothing written, which also keeps the cast
			// below valid.
			if (section.SectionType != this.SectionType) return;

			XElement spi = xml.AddChild(parent, "Spiral");

			XmlHelper.AddAttribute(xml, spi, "spiType", "clothoid");

			SaveCommon(xml, section, spi);

			var sec = (LandXMLSectionSpiral)section;

			var piEl = XmlHelper.AddChildPointYXZ(xml, spi, "PI", sec.PI);
			XmlHelper.AddAttribute(xml, piEl, "code", "PI");

			string dir = sec.Rotation == Models.LandXML.Rotation.Clockwise ? "cw" : "ccw";
			XmlHelper.AddAttribute(xml, spi, "rot", dir);

			// Writes "INF" instead of the numeric radius when the infinity flag is set, matching
			// the literal that ClothoideParameterLoader checks for.
			var action = new System.Action<string, bool, double>((attName, isInf, value) =>
			{
				string valueStr = isInf ? "INF" : DoubleHelper.ToStringInvariant(value, 9);
				XmlHelper.AddAttribute(xml, spi, attName, valueStr);
			});

			action("radiusStart", sec.ClothoideParameters.IsStartRadiusInfinity, sec.ClothoideParameters.StartRadius);
			action("radiusEnd", sec.ClothoideParameters.IsEndRadiusInfiniti, sec.ClothoideParameters.EndRadius);

			XmlHelper.AddAttribute(xml, spi, "constant", DoubleHelper.ToStringInvariant(sec.ClothoideParameters.A, 9));
			XmlHelper.AddAttribute(xml, spi, "theta", DoubleHelper.ToStringInvariant(sec.ClothoideParameters.Theta, 9));

		}

	}
}
