/*
 * Names the three kinds of horizontal alignment section a LandXML axis uses: line, spiral and arc.
 */
using Autodesk.AutoCAD.Geometry; using System.Collections.Generic; using System; using System.Linq;
using FileConverter.Axis.Models;
using FileConverter.Models.LandXML.Profiles;
namespace FileConverter.Axis.Format.LandXML.Models
{
    enum LandXMLSectionType { Line, Spiral, Arc }
}
