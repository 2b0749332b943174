/*
 * Provides the shared base for importers that turn one LandXML element into a section. A subclass
 * names the element it accepts through LocalName, and IsLocalNameMatch compares that name with an
 * element's local name. LoadSection in the subclass calls LoadInternal to read the shared points,
 * station, length and raw direction attributes, then derives the rest of the geometry itself.
 * Counter is raised by each subclass load.
 */
namespace FileConverter.Loaders.LandXML.Core
{
	using FileConverter.Axis.Models;
	using FileConverter.Models.LandXML;
	using FileConverter.Services.Formats;
	using System;
	using System.Xml.Linq;
	using Autodesk.AutoCAD.Geometry;

	internal abstract class ImportBase
	{
		public abstract string LocalName { get; }
		public bool IsLocalNameMatch(XElement el)
		{
			return el.Name.LocalName == LocalName;
		}

		public abstract LandXMLSection LoadSection(XmlWrapper xml, XElement el);

		public int Counter { get; protected set; } = 0;
		/// <summary>
		/// A "rot" value of "cw" in any letter case gives Clockwise. Every other value, including
		/// an empty one, gives CounterClockwise.
		/// </summary>
		protected static Rotation GetDirection(XmlWrapper xml, XElement el)
		{
			return XmlHelper.GetAttribute(xml, el, "rot").ToLower() == "cw" ? Rotation.Clockwise : Rotation.CounterClockwise;
		}
		/// <summary>
		/// Gives -π/2 for clockwise and π/2 for counterclockwise. Any other enum value keeps the
		/// π/2 default.
		/// </summary>
		protected static double DirectionRotationRad(Rotation dir)
		{
			double rotationDir = System.Math.PI / 2;
			switch (dir)
			{
				case Rotation.Clockwise:
					rotationDir = -System.Math.PI / 2;
					break;
				case Rotation.CounterClockwise:
					rotationDir = System.Math.PI / 2;
					break;
			}
			return rotationDir;
		}
		/// <summary>
		/// The .Value accesses expect both Start and End point children to be present. The length
		/// and direction values read from the file go into the Loaded* fields, so a subclass can
		/// compute its own Length and direction vectors from the geometry instead.
		/// </summary>
		protected void LoadInternal(XmlWrapper xml, XElement el, LandXMLSection section, bool isSingleDir = false)
		{
			var start = XmlHelper.LoadPointYXZ(xml, el, "Start").Value;
			var end = XmlHelper.LoadPointYXZ(xml, el, "End").Value;
			var sta = XmlHelper.GetAttributeAsDouble(xml, el, "staStart");
			var l = XmlHelper.GetAttributeAsDouble(xml, el, "length");

			section.StartPoint = start;
			section.EndPoint = end;
			section.StationStart = sta;
			section.LoadedLength = l;

			// For a single-direction element only "dir" exists, so the end direction is copied
			// from the start.
			if (isSingleDir == true)
			{
				section.LoadedStartDir = XmlHelper.GetAttributeAsDouble(xml, el, "dir");
				section.LoadedEndDir = section.LoadedStartDir;
			}
			else
			{
				section.LoadedStartDir = XmlHelper.GetAttributeAsDouble(xml, el, "dirStart");
				section.LoadedEndDir = XmlHelper.GetAttributeAsDouble(xml, el, "dirEnd");
			}
		}
	}
}
