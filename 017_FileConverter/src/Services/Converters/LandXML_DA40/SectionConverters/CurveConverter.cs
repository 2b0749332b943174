/*
 * Converts circular arcs between DA40 and LandXML. DA40 stores a radius, while the LandXML side
 * stores a diameter and a centre. The centre is derived from the start point and start direction.
 */
using FileConverter.Services.Converters.DA40.SectionConverters.Core;
using FileConverter.Axis.Models;
using FileConverter.Models.DA40;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace FileConverter.Services.Converters.LandXML_DA40.SectionConverters
{
    internal class CurveConverter : ConverterBase
    {
        public LandXMLSectionCurve Convert(DA40Curve l)
        {
            LandXMLSectionCurve c = new LandXMLSectionCurve();
            FillLandXML(l, c);

            c.Diameter = l.Radius * 2;
            c.Rotation = l.Rotation;

            // center of circle
            double rotation = c.Rotation == Models.LandXML.Rotation.CounterClockwise ? 90 : -90;
            // The centre lies a quarter turn from the start direction, toward the side of the
            // turn: +90 for counterclockwise and -90 for clockwise. For example, start (0,0),
            // direction (1,0), counterclockwise, radius 100 gives centre (0,100).
            Vector3d direction = CADGraphicsConverter.ToCADVector(CADGraphicsConverter.FromCADVector(c.StartDirection).Rotate(MyUtilities.Geometry.Vector3d.ZAxis, rotation));
            direction = direction.GetNormal();

            c.Center = c.StartPoint + direction * l.Radius;


            return c;
        }

        public DA40Curve Convert(LandXMLSectionCurve s)
        {
            DA40Curve l = new DA40Curve();
            FillDA40(s, l);

            // Radius comes back from the diameter. The centre is not needed on the DA40 side.
            l.Radius = s.Diameter / 2;
            l.Rotation = s.Rotation;

            return l;
        }
    }
}
