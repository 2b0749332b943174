/*
 * Writes sections back to LandXML. CurveExport emits a Curve element with crvType "arc", the
 * shared attributes, a Center point, a rot of "cw" or "ccw", and a radius of half the Diameter.
 * LineExport emits a Line element with only the shared data. Each returns without writing when
 * given a section of another type, so every section can be offered to every exporter.
 */
using FileConverter.Axis.Format.LandXML.Models;
using FileConverter.Axis.Models;
using FileConverter.Services.Formats;
using System.Xml.Linq;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Loaders.LandXML;
internal class CurveExport : FileConverter.Loaders.LandXML.Core.ExportBase
{
    public override LandXMLSectionType SectionType => LandXMLSectionType.Arc;

    public override void SaveSection(XmlWrapper xml, LandXMLSection section, XElement parent)
    {
        // This guard is what makes the cast to LandXMLSectionCurve below valid.
        if (section.SectionType != SectionType) { return; }

        var curveEl = xml.AddChild(parent, "Curve");

        XmlHelper.AddAttribute(xml, curveEl,
            "crvType", "arc");

        SaveCommon(xml, section, curveEl, false);

        var arcSec = (LandXMLSectionCurve)section;

        XmlHelper.AddChildPointYXZ(xml, curveEl, "Center", arcSec.Center);

        // Any rotation other than Clockwise is written as "ccw".
        var dir = arcSec.Rotation == Models.LandXML.Rotation.Clockwise ? "cw" : "ccw";
        XmlHelper.AddAttribute(xml, curveEl, "rot", dir);

        // For example, Diameter 500 is written as radius 250; since import stores twice the
        // absolute radius, a round trip keeps a positive radius.
        XmlHelper.AddAttribute(xml, curveEl, "radius", arcSec.Diameter / 2.0);
    }
}

internal class LineExport : FileConverter.Loaders.LandXML.Core.ExportBase
{
    public override LandXMLSectionType SectionType => LandXMLSectionType.Line;

    public override void SaveSection(XmlWrapper xml, LandXMLSection section, XElement parent)
    {
        if (section.SectionType != SectionType) { return; }

        var lineEl = xml.AddChild(parent, "Line");

        SaveCommon(xml, section, lineEl, true);
    }
}
