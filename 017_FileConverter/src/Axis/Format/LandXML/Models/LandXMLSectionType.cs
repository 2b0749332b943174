using ZwSoft.ZwCAD.Geometry; using System.Collections.Generic; using System; using System.Linq;
using FileConverter.Axis.Models; using FileConverter.Profile.Format.LandXML.Models;
using FileConverter.Models.LandXML.Profiles;
namespace FileConverter.Axis.Format.LandXML.Models
{
    /// <summary>
    /// Kinds of horizontal alignment sections.
    /// </summary>
    enum LandXMLSectionType { Line, Spiral, Arc }
}
