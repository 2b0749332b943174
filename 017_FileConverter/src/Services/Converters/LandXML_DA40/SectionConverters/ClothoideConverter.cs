/*
 * Converts clothoid sections between DA40 and LandXML. Going to LandXML, it copies the shared
 * fields and the spiral parameters, then derives the PI and the deflection angle Theta from the
 * end tangents. Going to DA40, it copies the parameters only.
 */
using System;
using FileConverter.Axis.Models;
using FileConverter.Models.DA40;
using FileConverter.Services.Converters.DA40.SectionConverters.Core;
using MyUtilities.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;

namespace FileConverter.Services.Converters.LandXML_DA40.SectionConverters
{
    class ClothoideConverter : ConverterBase
    {
        public LandXMLSectionSpiral Convert(DA40Clothoide l)
        {
            LandXMLSectionSpiral s = new LandXMLSectionSpiral();
            FillLandXML(l, s);

            s.ClothoideParameters.A = l.A;
            s.ClothoideParameters.L = l.Length;
            // The flag is true for any radius below 1e-4, including zero and any negative value.
            s.ClothoideParameters.SetStartRadius(l.StartRadius, l.StartRadius < 1e-4);
            s.ClothoideParameters.SetEndRadius(l.EndRadius, l.EndRadius < 1e-4);
            s.Rotation = l.Rotation;

            // Infinite 2D lines through the start and end points along their directions. Their
            // intersection is the PI. Parallel or coincident tangents do not give exactly one
            // point, so a DA40Exception is thrown.
            Line2d startLine2d = new Line2d(s.StartPoint.To2d(), s.StartPoint.Add(s.StartDirection).To2d());
            Line2d endLine2d = new Line2d(s.EndPoint.To2d(), s.EndPoint.Add(s.EndDirection).To2d());
            Point2d[] iPoints = startLine2d.IntersectWith(endLine2d);

            if (iPoints.Length != 1)
            {
                throw new DA40Exception("Clothoide data is not valid! Start and End direction do not have intersection");
            }

            s.PI = iPoints[0].To3d();

            // Theta is the unsigned angle between the end tangents. For example, tangents at 10°
            // and 40° give 30°, about 0.5236 rad.
            double thetaRad = s.StartDirection.GetAngleTo(s.EndDirection);
            thetaRad = Math.Abs(thetaRad);

            s.ClothoideParameters.Theta = thetaRad;

            return s;
        }

        /// <summary>
        /// PI and Theta are not carried into DA40; only A, the radii and the rotation are copied.
        /// </summary>
        public DA40Clothoide Convert(LandXMLSectionSpiral s)
        {
            DA40Clothoide l = new DA40Clothoide();
            FillDA40(s, l);

            l.A = s.ClothoideParameters.A;
            l.StartRadius = s.ClothoideParameters.StartRadius;
            l.EndRadius = s.ClothoideParameters.EndRadius;
            l.Rotation = s.Rotation;

            return l;
        }
    }
}
