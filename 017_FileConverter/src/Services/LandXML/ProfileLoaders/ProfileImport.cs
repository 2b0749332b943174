/*
 * Turns one profile element into a LandXMLProfile. The element name is matched in any letter case:
 * "PVI", "CircCurve" with radius and length, or "ParaCurve" with length. Any other name returns
 * null, so callers must allow for it.
 */
using FileConverter.Models.LandXML.Profiles;
using FileConverter.Services.Formats;
using System;
using System.Linq;
using System.Xml.Linq;

namespace FileConverter.Services.LandXML.ProfileLoaders
{
	internal class ProfileImport
	{
		public LandXMLProfile Load(XmlWrapper xml, XElement el)
		{
			LandXMLProfile p = new LandXMLProfile();

			switch (el.Name.LocalName.ToString().ToLower())
			{
				case "pvi":
					p.Profile = LandXMLProfileType.PVI;
					break;
				case "circcurve":
					p.Profile = LandXMLProfileType.CircCurve;
					p.Radius = XmlHelper.GetAttributeAsDouble(xml, el, "radius");
					p.Length = XmlHelper.GetAttributeAsDouble(xml, el, "length");
					break;
				case "paracurve":
					p.Profile = LandXMLProfileType.ParaCurve;
					p.Length = XmlHelper.GetAttributeAsDouble(xml, el, "length");
					break;
				default:
					return null;
			}

			// Example: the text "120.5 34.2" gives station 120.5 and height 34.2. Fewer than two
			// numbers raises an IndexOutOfRangeException. Unlike Helper, commas are not turned
			// into dots before parsing.
			var strings = el.Value.Split(new char[] { ' ' }).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToArray();

			p.Station = DoubleHelper.ParseInvariantDouble(strings[0]);
			p.Height = DoubleHelper.ParseInvariantDouble(strings[1]);
			return p;
		}
	}
}
