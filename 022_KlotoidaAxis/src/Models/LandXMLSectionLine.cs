/*
 * Represents a straight line section of a LandXML alignment: it reports its section type as Line
 * and draws itself by appending the section's first and end points to the temporary polyline the
 * base wrapper passes in.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

using Klotoida.Axis.Format.LandXML.Models;
using Klotoida.Axis.Format.GenericModels;

using Klotoida.Axis.Operations;
using Klotoida.Axis.Extensions;

namespace Klotoida.Axis.Models
{
    class LandXMLSectionLine : LandXMLSectionElementWrapper
    {
        public override LandXMLSectionType SectionType => LandXMLSectionType.Line;
        public LandXMLSectionLine(ImportDataStructure data) : base(data)
        {
        }



        protected override void CreateInternal(TransactionWrapper tr, Polyline temp, SectionDiagnosticObjects objects)
        {
            // Two vertices are enough here, because the polyline segment between them is straight.
            temp.AddPoints(new Point2d[] { Data.FirstPoint, Data.EndPoint });
        }
    }
}
