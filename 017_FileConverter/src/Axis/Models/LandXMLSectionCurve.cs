/*
 * Draws a circular arc section as a two-vertex polyline whose bulge comes from the angle between
 * the centre-to-start and centre-to-end vectors. The bulge sign is set by Rotation. The polyline
 * is registered as the section's final entity. In diagnostic mode it also records the start,
 * centre and end points and draws a real Arc on the helper layer.
 */
using CadPlugin.Common;
using FileConverter.Models.LandXML;
using FileConverter.Services.Formats;
using MyUtilities.Geometry;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace FileConverter.Axis.Models;
internal class LandXMLSectionCurve : LandXMLSection
{
    public override Format.LandXML.Models.LandXMLSectionType SectionType => Format.LandXML.Models.LandXMLSectionType.Arc;
    public Point3d Center { get; set; }
    public double Diameter { get; set; }
    public Rotation Rotation { get; set; }
    protected override void CreateInternal(TransactionWrapper tr, DrawData drawData)
    {
        // arc computation:
        // the bulge is determined from the angle between the vectors from the center to both endpoints.
        var first = Center.GetVectorTo(StartPoint);
        // Angle between the two radius vectors; Abs keeps it non-negative, so direction comes only
        // from Rotation.
        var angle = first.GetAngleTo(Center.GetVectorTo(EndPoint));
        angle = Math.Abs(angle);
        var bulge = MyUtilities.Helpers.Calculations.GetBulge(angle);
        // A negative bulge turns the segment clockwise, so clockwise sections flip the sign.
        bulge *= Rotation == Rotation.Clockwise ? -1 : 1;

        var p = tr.CreateEntity<Polyline>();
        // The bulge sits on the first vertex, so it shapes the single segment from start to end.
        p.AddPoints(new PolylineVertex<Point2d>(StartPoint.To2d(), bulge), new PolylineVertex<Point2d>(EndPoint.To2d()));

        drawData.AddFinalEntity(this, p);
        DrawDiagnostics(tr, drawData);
    }

    private void DrawDiagnostics(TransactionWrapper tr, DrawData drawData)
    {
        if (!drawData.DrawDiagnosticData) { return; }

        drawData.AddPoints([StartPoint, Center, EndPoint]);

        var newVec = MyUtilities.Geometry.Vector2d.XAxis;
        // Angles are measured from the X axis to each radius vector and used as the Arc's start
        // and end angles.
        var startAngle = newVec.GetAngleRad(Center.GetVectorTo(StartPoint).To2d().FromCADVector());
        newVec = MyUtilities.Geometry.Vector2d.XAxis;
        var endAngle = newVec.GetAngleRad(Center.GetVectorTo(EndPoint).To2d().FromCADVector());

        var arc = tr.CreateEntity<Arc>(LandXMLLayers.LayerHelpStructures);

        // Abs makes the radius half of the absolute Diameter, so a negative Diameter still draws a
        // valid arc.
        arc.Radius = Math.Abs(Diameter) / 2.0;
        arc.Center = Center;
        arc.StartAngle = startAngle;
        arc.EndAngle = endAngle;
    }
}
