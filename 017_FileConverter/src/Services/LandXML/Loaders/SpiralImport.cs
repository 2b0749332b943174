/*
 * Loads a LandXML "Spiral" element into a spiral section. ClothoideParameterLoader reads the
 * radii, length, constant and theta. SpiralImport reads the shared fields and the PI point. The
 * tangent directions are derived from the start, end and PI points rather than from the dirStart
 * and dirEnd attributes, which stay only in the Loaded* fields. The section length and end station
 * come from the clothoid length, not from the distance between the points.
 */
using FileConverter.Axis.Models;
using FileConverter.Loaders.LandXML.Core;
using FileConverter.Models.LandXML;
using FileConverter.Services.Formats;
using System;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.LandXML.Loaders
{
	internal class ClothoideParameterLoader
	{
		public static ClothoideParameters Load(XmlWrapper xml, XElement el)
		{
			var p = new ClothoideParameters();

			LoadRadius(xml, el, p);
			LoadLength(xml, el, p);
			LoadConstant(xml, el, p);
			LoadTheta(xml, el, p);

			return p;
		}

		/// <summary>
		/// Only the exact text "INF" sets an infinity flag, and the numeric radius then stays 0.0.
		/// Any other value is parsed as a number.
		/// </summary>
		private static void LoadRadius(XmlWrapper xml, XElement el, ClothoideParameters parameters)
		{
			double radStart = 0.0;
			double radEnd = 0.0;
			bool isStartRadiusInfinity = false;
			bool isEndRadiusInifnity = false;

			string att = XmlHelper.GetAttribute(xml, el, "radiusStart");
			if (att != "INF") radStart = XmlHelper.GetAttributeAsDouble(xml, el, "radiusStart"); else isStartRadiusInfinity = true;

			att = XmlHelper.GetAttribute(xml, el, "radiusEnd");
			if (att != "INF") radEnd = XmlHelper.GetAttributeAsDouble(xml, el, "radiusEnd"); else isEndRadiusInifnity = true;

			if (radStart == double.PositiveInfinity && radEnd == double.PositiveInfinity)
			{
				throw new System.NotSupportedException("Both radius can't be INF");
			}

			parameters.SetStartRadius(radStart, isStartRadiusInfinity);
			parameters.SetEndRadius(radEnd, isEndRadiusInifnity);

		}

		private static void LoadLength(XmlWrapper xml, XElement el, ClothoideParameters p)
		{
			var length = XmlHelper.GetAttributeAsDouble(xml, el, "length");
			p.L = length;
		}

		private static void LoadConstant(XmlWrapper xml, XElement el, ClothoideParameters p)
		{
			var constant = XmlHelper.GetAttributeAsDouble(xml, el, "constant");
			p.A = constant;
		}
		private static void LoadTheta(XmlWrapper xml, XElement el, ClothoideParameters p)
		{
			var theta = XmlHelper.GetAttributeAsDouble(xml, el, "theta");
			p.Theta = theta;
		}
	}

	internal class SpiralImport : ImportBase
	{
		public override string LocalName => "Spiral";

		public override LandXMLSection LoadSection(XmlWrapper xml, XElement el)
		{
			Counter++;

			var sec = new LandXMLSectionSpiral();

			LoadInternal(xml, el, sec, false);

			// The PI child is required, because its .Value is taken.
			var pi = XmlHelper.LoadPointYXZ(xml, el, "PI").Value;
			var p = ClothoideParameterLoader.Load(xml, el);
			var dir = GetDirection(xml, el);

			// The start tangent runs from the start point to the PI, and the end tangent runs from
			// the PI to the end point. Example: with the PI directly along +X from the start,
			// dirStart is 0, so the start direction is (1, 0).
			LoadDirectionFromPI(sec.StartPoint, sec.EndPoint, pi, out double dirStart, out double dirEnd);

			// Each angle becomes a unit vector through cos and sin.
			Vector2d start = new Vector2d(System.Math.Cos(dirStart), System.Math.Sin(dirStart));
			Vector2d end = new Vector2d(System.Math.Cos(dirEnd), System.Math.Sin(dirEnd));

			sec.Length = p.L;
			sec.StationEnd = sec.StationStart + p.L;

			sec.PI = pi;
			sec.ClothoideParameters = p;

			sec.StartDirection = start.To3d();
			sec.EndDirection = end.To3d();
			sec.Rotation = dir;
			return sec;
		}

		private static void LoadDirectionFromAtt(XmlWrapper xml, XElement el, out double dirStart, out double dirEnd)
		{
			dirStart = XmlHelper.GetAttributeAsDouble(xml, el, "dirStart");
			dirEnd = XmlHelper.GetAttributeAsDouble(xml, el, "dirEnd");
		}

		private static void LoadDirectionFromPI(Point3d start, Point3d end, Point3d intersection, out double dirStart, out double dirEnd)
		{
			var fromPI = start.GetVectorTo(intersection);
			var toPI = intersection.GetVectorTo(end);

			dirStart = CADGraphicsConverter.FromCADVector(Vector3d.XAxis).GetAngleRadXY(CADGraphicsConverter.FromCADVector(fromPI));
			dirEnd = CADGraphicsConverter.FromCADVector(Vector3d.XAxis).GetAngleRadXY(CADGraphicsConverter.FromCADVector(toPI));
		}
	}
}
