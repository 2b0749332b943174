/*
 * SaveSection takes a profile and a parent element and adds nothing to the XML.
 */
using System.Xml.Linq;

namespace FileConverter.Services.LandXML.ProfileLoaders
{
	internal class ProfileExport
	{
		public void SaveSection(Services.Formats.XmlWrapper xml, FileConverter.Models.LandXML.Profiles.LandXMLProfile profile, XElement parent)
		{
		}
	}
}
