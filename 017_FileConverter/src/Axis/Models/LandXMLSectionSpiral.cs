/*
 * Draws a spiral (transition) section as a polyline through points that StageManager interpolates
 * at a spacing of Interval. Start and end radii come from ClothoideParameters, and they are
 * appended to the border labels. In diagnostic mode it records StartPoint, PI and EndPoint and
 * draws osculating circles at each end on the spiral helper layer. Each circle's centre lies
 * perpendicular to the local direction, on the side chosen by Rotation.
 */
using CadPlugin.Common;
using FileConverter.Models.LandXML;
using FileConverter.Models.LandXML.Calculations.Stages;
using FileConverter.Services.Formats;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Colors = Autodesk.AutoCAD.Colors;

namespace FileConverter.Axis.Models;
internal class LandXMLSectionSpiral : LandXMLSection
{
    public override Format.LandXML.Models.LandXMLSectionType SectionType => Format.LandXML.Models.LandXMLSectionType.Spiral;
    public Point3d PI { get; set; }
    /// <summary>
    /// Starts as a fresh instance, so StartRadius and EndRadius are never read from a null object.
    /// </summary>
    public ClothoideParameters ClothoideParameters { get; set; } = new ClothoideParameters();
    public double StartRadius => ClothoideParameters.StartRadius;
    public double EndRadius => ClothoideParameters.EndRadius;
    public Rotation Rotation { get; set; }
    /// <summary>
    /// Spacing between interpolated points; values below 0.1 are raised to 0.1 when points are
    /// generated.
    /// </summary>
    public double Interval { get; set; } = 1.0;

    /// <summary>
    /// Returns +π/2 for counterclockwise and −π/2 for clockwise; any other Rotation throws.
    /// Rotating a direction by this angle points it toward the curve centre, so (1,0,0) becomes
    /// (0,1,0) for counterclockwise.
    /// </summary>
    private double DirectionToCenterRotationRad()
    {
        double get = Math.PI / 2;
        switch (Rotation)
        {
            case Rotation.Clockwise: get *= -1; break;
            case Rotation.CounterClockwise: get *= 1; break;
            default: throw new NotSupportedException();
        }
        return get;
    }

    protected override string DisplayTextStart(string text)
    {
        // Appends the radius with two decimals; for example 250 gives " - radius 250.00".
        text += string.Format(" - radius {0:0.00}", StartRadius);
        return text;
    }

    protected override string DisplayTextEnd(string text)
    {
        text += string.Format(" - radius {0:0.00}", EndRadius);
        return text;
    }

    protected override void CreateInternal(TransactionWrapper tr, DrawData drawData)
    {
        var points = GetInterpolatedPoints(tr.Doc, drawData.DrawDiagnosticData);

        var poly = tr.CreateEntity<Polyline>();

        poly.AddPoints(points.Select(x => x.To2d()).ToArray());

        drawData.AddFinalEntity(this, poly);

        DrawDiagnostics(tr, drawData);
    }

    private List<Point3d> GetInterpolatedPoints(Document doc, bool isDiagnostics)
    {
        // The clamp writes back to Interval, so the raised value stays on the section after this
        // call.
        if (Interval < 0.1) // avoid producing too many points when the interval is too low.
        {
            Interval = 0.1;
        }

        List<Point3d> points = StageManager.GetInterpolatedPoints(doc, this, Interval, isDiagnostics);

        return points;
    }

    private void DrawDiagnostics(TransactionWrapper tr, DrawData drawData)
    {
        if (!drawData.DrawDiagnosticData) { return; }

        drawData.AddPoints([StartPoint, PI, EndPoint]);

        var rotation = DirectionToCenterRotationRad();

        Point3d start, end;
        // A non-positive radius draws no circle. For example, StartPoint (0,0), unit
        // StartDirection (1,0,0), counterclockwise and StartRadius 100 put the blue circle's
        // centre at (0,100).
        if (StartRadius > 0)
        {
            start = StartPoint;
            end = start.Add(StartDirection.RotateBy(rotation, Vector3d.ZAxis) * StartRadius);
            var s = tr.CreateEntity<Circle>(LandXMLLayers.LayerHelpStructuresSpiral);
            s.Center = end;
            s.Radius = StartRadius;
            s.Color = Colors.Color.FromColor(System.Drawing.Color.Blue);
        }
        // Same construction at the end point, drawn in red so the end circle is distinct from the
        // blue start circle.
        if (EndRadius > 0)
        {
            start = EndPoint;
            var end2 = start.Add(EndDirection.RotateBy(rotation, Vector3d.ZAxis) * EndRadius);
            var e = tr.CreateEntity<Circle>(LandXMLLayers.LayerHelpStructuresSpiral);
            e.Center = end2;
            e.Radius = EndRadius;
            e.Color = Colors.Color.FromColor(System.Drawing.Color.Red);
        }
    }
}
