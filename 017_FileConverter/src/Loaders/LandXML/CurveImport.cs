/*
 * Reads a LandXML Curve element into a curve section. LoadInternal fills the shared fields first,
 * then this code reads the centre, rotation and radius. Start and end tangents are found by
 * rotating the normalised radius vectors by the angle DirectionRotationRad gives for the rotation.
 * The length is the value loaded from the file, and StationEnd is derived from it.
 */
using FileConverter.Axis.Models;
using FileConverter.Models.LandXML;
using FileConverter.Services.Formats;
using System;
using System.Xml.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Loaders.LandXML;
internal class CurveImport : FileConverter.Loaders.LandXML.Core.ImportBase
{
    public override string LocalName => "Curve";

    public override LandXMLSection LoadSection(XmlWrapper xml, XElement el)
    {
        // Counts every curve element loaded by this importer.
        Counter++;
        var section = new LandXMLSectionCurve();
        LoadInternal(xml, el, section, false);
        var center = XmlHelper.LoadPointYXZ(xml, el, "Center").Value;

        var dir = GetDirection(xml, el);

        var radius = XmlHelper.GetAttributeAsDouble(xml, el, "radius");
        // Only the magnitude is kept, so Diameter is always non-negative here.
        radius = Math.Abs(radius);

        var startVec = center.GetVectorTo(section.StartPoint);
        // Signed sweep about Z from the start radius to the end radius. When the rotation angle is
        // negative, 2π is subtracted; for example 3π/2 becomes −π/2, so the midpoint lands on the
        // clockwise side.
        var sweep = startVec.GetAngleTo(center.GetVectorTo(section.EndPoint), Vector3d.ZAxis);
        if (DirectionRotationRad(dir) < 0) sweep -= 2.0 * Math.PI;
        var midPoint = center + startVec.RotateBy(sweep / 2.0, Vector3d.ZAxis);
        var arcCurve = new CircularArc2d(section.StartPoint.To2d(), midPoint.To2d(), section.EndPoint.To2d());

        var length = arcCurve.GetLength(0, arcCurve.GetParameterOf(section.EndPoint.To2d()));

        var rotDir = DirectionRotationRad(dir);
        // The tangent at each end is its radius vector turned by the rotation angle, which keeps
        // the direction consistent with cw or ccw travel.
        var startDir = center.GetVectorTo(section.StartPoint).GetNormal();
        startDir = startDir.RotateBy(rotDir, Vector3d.ZAxis);

        var endDir = center.GetVectorTo(section.EndPoint).GetNormal();
        endDir = endDir.RotateBy(rotDir, Vector3d.ZAxis);

        section.Center = center;
        section.Diameter = radius * 2.0;
        section.Rotation = dir;


        section.StartDirection = startDir;
        section.EndDirection = endDir;

        // Length is taken from the file's value rather than from the computed geometry.
        section.Length = section.LoadedLength;

        // For example, StationStart 100 and Length 25 give StationEnd 125.
        section.StationEnd = section.StationStart + section.Length;

        return section;
    }
}
