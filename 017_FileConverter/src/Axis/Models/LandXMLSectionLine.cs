/*
 * Draws a straight section as a two-point polyline from StartPoint to EndPoint and registers it as
 * the final entity. In diagnostic mode it also records both endpoints.
 */
using CadPlugin.Common;
using FileConverter.Services.Formats;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Axis.Models;
internal class LandXMLSectionLine : LandXMLSection
{
    public override Format.LandXML.Models.LandXMLSectionType SectionType => Format.LandXML.Models.LandXMLSectionType.Line;
    protected override void CreateInternal(TransactionWrapper tr, DrawData drawData)
    {
        var p = tr.CreateEntity<Polyline>();
        p.AddPoints(StartPoint.To2d(), EndPoint.To2d());

        drawData.AddFinalEntity(this, p);
        if (drawData.DrawDiagnosticData)
        {
            drawData.AddPoints([StartPoint, EndPoint]);
        }
    }
}
