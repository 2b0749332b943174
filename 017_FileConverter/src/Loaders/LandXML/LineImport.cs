/*
 * Loads a LandXML "Line" element into a straight section. The shared fields are read with a single
 * "dir" attribute. The length and end station are then taken from the distance between the two
 * points rather than from the file's length attribute. Both directions are set to the unit vector
 * from start to end.
 */
namespace FileConverter.Loaders.LandXML
{
	using FileConverter.Axis.Models;
	using FileConverter.Loaders.LandXML.Core;
	using FileConverter.Services.Formats;
	using System.Xml.Linq;
	using Autodesk.AutoCAD.Geometry;

	internal class LineImport : ImportBase
	{
		public override string LocalName => "Line";

		public override LandXMLSection LoadSection(XmlWrapper xml, XElement el)
		{
			Counter++;

			LandXMLSectionLine sec = new LandXMLSectionLine();
			LoadInternal(xml, el, sec, true);

			// Example: start (0,0,0) and end (3,4,0) give a length of 5, an end station of
			// staStart + 5, and directions of (0.6, 0.8, 0).
			Vector3d wholeVec = sec.StartPoint.GetVectorTo(sec.EndPoint);
			Vector3d wholeVecNormal = wholeVec.GetNormal();
			double wholeLength = wholeVec.Length;

			sec.StationEnd = sec.StationStart + wholeVec.Length;
			sec.Length = wholeVec.Length;

			sec.StartDirection = wholeVecNormal;
			sec.EndDirection = wholeVecNormal;

			return sec;
		}
	}
}
