/*
 * Writes the attributes that every horizontal alignment section shares onto an XML element, for
 * exporters that derive from this class. Each subclass reports the section type it handles, and
 * its SaveSection calls SaveCommon for the shared part. Start and End points are written as child
 * elements in YXZ order. The station and length are written as attributes. Directions are written
 * as angles in radians.
 */
using FileConverter.Axis.Format.LandXML.Models;
using FileConverter.Axis.Models;
using FileConverter.Services.Formats;
using System.Xml.Linq;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Loaders.LandXML.Core
{
	internal abstract class ExportBase
	{
		public abstract LandXMLSectionType SectionType { get; }
		public abstract void SaveSection(XmlWrapper xml, LandXMLSection section, XElement parent);
		/// <summary>
		/// With isSingleDirection, one "dir" attribute holds the start direction. Otherwise
		/// "dirStart" and "dirEnd" are written separately.
		/// </summary>
		protected void SaveCommon(XmlWrapper xml, LandXMLSection section, XElement el, bool isSingleDirection = false)
		{
			XmlHelper.AddChildPointYXZ(xml, el, "Start", section.StartPoint);
			XmlHelper.AddChildPointYXZ(xml, el, "End", section.EndPoint);
			XmlHelper.AddAttribute(xml, el, "staStart", section.StationStart);
			XmlHelper.AddAttribute(xml, el, "length", section.Length);

			bool isRotationClockwise = section.StartDirection.CrossProduct(section.EndDirection).Z < 0;

			// Converts a direction vector into a counterclockwise angle from +Y in the range [0,
			// 2π). GetAngleTo gives an unsigned angle from 0 to π, so the sign of the cross
			// product's Z picks the side. Example: +X gives Y×X = -Z, so the angle is -π/2 + 2π =
			// 3π/2, while -X gives π/2.
			var dirToRot = new System.Func<Vector3d, double>(v =>
			{
				double angle = Vector3d.YAxis.GetAngleTo(v);
				var s = Vector3d.YAxis.CrossProduct(v);
				if (s.Z < 0) angle = -angle;

				if (angle < 0) angle += System.Math.PI * 2;

				return angle;
			});

			if (isSingleDirection)
			{
				XmlHelper.AddAttribute(xml, el, "dir", dirToRot(section.StartDirection));
			}
			else
			{
				XmlHelper.AddAttribute(xml, el, "dirStart", dirToRot(section.StartDirection));
				XmlHelper.AddAttribute(xml, el, "dirEnd", dirToRot(section.EndDirection));
			}
		}
	}
}
