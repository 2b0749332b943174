/*
 * Draws one alignment section and, when diagnostics are on, marks its extent. Create first runs
 * the subclass's CreateInternal, which draws the real geometry. Only when
 * DrawData.DrawDiagnosticData is set does it then add tick lines, labels and direction arrows on
 * the section-mark and direction layers. Labels take their numbering from IndexManager, and
 * subclasses can extend them through DisplayTextStart and DisplayTextEnd. Each instance also takes
 * a running number from a counter shared by every subclass.
 */
using CadPlugin.Common;
using FileConverter.Models.LandXML;
using FileConverter.Services.Formats;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Colors = Autodesk.AutoCAD.Colors;

namespace FileConverter.Axis.Models;
internal abstract class LandXMLSection
{
    /// <summary>
    /// Taken from the static counter when the object is constructed, so instances of any subclass
    /// are numbered 0, 1, 2 and so on in creation order; nothing shown resets it.
    /// </summary>
    public readonly int Index = SharedIndex++;
    private static int SharedIndex;

    public abstract Format.LandXML.Models.LandXMLSectionType SectionType { get; }
    /// <summary>
    /// Order matters: the subclass geometry is drawn before the diagnostic border, and the border
    /// is skipped entirely when diagnostics are off.
    /// </summary>
    public void Create(TransactionWrapper tr, DrawData drawData, IndexManager indexManager)
    {
        CreateInternal(tr, drawData);

        if (drawData.DrawDiagnosticData)
            CreateSectionBorder(tr, indexManager);
    }
    protected abstract void CreateInternal(TransactionWrapper tr, DrawData drawData);

    public Point3d StartPoint { get; set; }
    public Point3d EndPoint { get; set; }
    public Vector3d StartDirection { get; set; }
    public Vector3d EndDirection { get; set; }
    public double StationStart { get; set; }
    public double StationEnd { get; set; }

    public double Length { get; set; }
    public double LoadedLength { get; set; }
    public double LoadedStartDir { get; set; }
    public double LoadedEndDir { get; set; }

    /// <summary>
    /// Hooks for the border labels; the base returns the text unchanged, and a subclass may append
    /// to it, as the spiral does with its radius.
    /// </summary>
    protected virtual string DisplayTextStart(string text) => text;
    protected virtual string DisplayTextEnd(string text) => text;


    /// <summary>
    /// Draws a tick and a label at each end of the section, then the direction arrows; it needs
    /// StartPoint, EndPoint and both directions to be set already.
    /// </summary>
    protected void CreateSectionBorder(TransactionWrapper tw, IndexManager indexManager)
    {
        // GET INFO ABOUT SECTIONS
        var currIndex = indexManager.GetAbsoluteIndexOfSection(this);
        var typeIndex = indexManager.GetTypeIndexOfSection(this);
        var total = indexManager.TotalSections;
        var typeTotal = indexManager.GetTotalSectionOf(SectionType);

        var startMarkLine = tw.CreateEntity<Line>(LandXMLLayers.LayerSectionMarks);

        startMarkLine.StartPoint = StartPoint;

        // Rotates the start direction +90° about Z, normalises it and halves it, giving a 0.5-long
        // tick to the left; for example (1,0,0) becomes (0,0.5,0).
        var dirRotated = StartDirection.RotateBy(Math.PI / 2, Vector3d.ZAxis).GetNormal() / 2;
        startMarkLine.EndPoint = startMarkLine.StartPoint.Add(dirRotated);

        var dbText = tw.CreateEntity<DBText>(LandXMLLayers.LayerSectionMarks);

        dbText.Position = startMarkLine.StartPoint;

        var s = string.Format("Section start: {0}/{1} ({2} - ByTypeIndex {3}/{4})",
            currIndex, total, SectionType, typeIndex, typeTotal);

        s = DisplayTextStart(s);

        dbText.TextString = s;
        dbText.Height = 0.5;

        var endMarkLine = tw.CreateEntity<Line>(LandXMLLayers.LayerSectionMarks);

        endMarkLine.StartPoint = EndPoint;

        // The end tick turns −90° and keeps full unit length, so it sits on the opposite side from
        // the start tick and is twice as long; for example (1,0,0) becomes (0,−1,0).
        dirRotated = EndDirection.RotateBy(-Math.PI / 2, Vector3d.ZAxis).GetNormal();
        endMarkLine.EndPoint = endMarkLine.StartPoint.Add(dirRotated);

        dbText = tw.CreateEntity<DBText>(LandXMLLayers.LayerSectionMarks);
        // Places the end label one EndDirection length back from the end point, so it does not sit
        // on top of the start label of the next section.
        dbText.Position = endMarkLine.StartPoint.Add(EndDirection.Negate());
        dbText.Color = Colors.Color.FromColor(System.Drawing.Color.Orange);

        // draw text with the marks done already.
        s = string.Format("Section end: {0}/{1} ({2} - ByTypeIndex {3}/{4})",
            currIndex, total, SectionType, typeIndex, typeTotal);

        s = DisplayTextEnd(s);

        dbText.TextString = s;
        dbText.Height = 0.5;

        // ADD DIRRS down below as well for future debug
        DrawDirections(tw);
    }
    /// <summary>
    /// Draws a thinner arrow at the start on the start-direction layer and a wider orange arrow at
    /// the end on the end-direction layer, so the two can be told apart.
    /// </summary>
    private void DrawDirections(TransactionWrapper tw)
    {
        var dirLine = tw.CreateEntity<Polyline>(LandXMLLayers.LayerStartDirections);
        var dirLineEnd = tw.CreateEntity<Polyline>(LandXMLLayers.LayerEndDirections);
        dirLineEnd.Color = Colors.Color.FromColor(System.Drawing.Color.Orange);

        // The struct's only field is assigned here, which makes the local definitely assigned and
        // lets it be passed by ref.
        ArrowOptions a;
        a.arrowWidth = 0.2;

        DrawLine(dirLine, StartPoint, StartDirection, ref a);

        a.arrowWidth = 0.3;

        DrawLine(dirLineEnd, EndPoint, EndDirection, ref a);
    }

    /// <summary>
    /// Builds three vertices along dir: the start, 0.7 of the way, and the full length. The middle
    /// vertex carries the arrow width and the outer ones carry 0. For example, start (0,0) with dir
    /// (1,0,0) gives (0,0), (0.7,0) and (1,0).
    /// </summary>
    private static void DrawLine(Polyline dirLine, Point3d start, Vector3d dir, ref ArrowOptions a)
    {
        var arrowPoints = new List<Point2d>();

        var arrowLength = 1.0;

        arrowPoints.Add(start.To2d());
        arrowPoints.Add(arrowPoints.Last().Add(dir.To2d() * 0.7 * arrowLength));
        arrowPoints.Add(arrowPoints.Last().Add(dir.To2d() * 0.3 * arrowLength));

        dirLine.AddPoints(
            new PolylineVertex<Point2d>(arrowPoints[0], 0.0, 0),
            new PolylineVertex<Point2d>(arrowPoints[1], a.arrowWidth, 0),
            new PolylineVertex<Point2d>(arrowPoints[2], 0.0, 0));
    }

    private struct ArrowOptions
    {
        public double arrowWidth;
    }
}
