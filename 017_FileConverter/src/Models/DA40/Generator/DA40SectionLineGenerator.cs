/*
 * Builds one 80-character DA40 section line through chained calls. PrepareLine writes record type
 * 040, axis 1 and zeros for station, length, radius and clothoid parameter, and leaves direction
 * and point blank. The Add methods then overwrite fields at the columns DA40LineReader reads, and
 * GetLine returns the text.
 */
using CadPlugin.Common;
using FileConverter.Helpers;

namespace FileConverter.Models.DA40.Generator
{
    internal class DA40SectionLineGenerator : DA40LineGeneratorBase
    {
        public DA40SectionLineGenerator() : base()
        {
        }

        public DA40SectionLineGenerator PrepareLine()
        {
            this.Clear();
            this.Write("040", startIndex: 0);

            this.AddAxis(1);
            this.AddStation(0);
            this.AddLength(0);
            this.AddArcRadius(0);
            this.AddClothoideParameterStation(0);
            return this;
        }

        public DA40SectionLineGenerator AddAxis(int index)
        {
            // Right-aligns the index in two columns and keeps only the first two characters, so 5
            // becomes ' 5' and 123 becomes '12'.
            var e = index.ToString().PadLeft(2, ' ').Substring(0, 2);
            Write(e, startIndex: 3);
            return this;
        }

        public DA40SectionLineGenerator AddStation(double station)
        {
            var e = FormatDouble(station, 3, 10);
            this.Write(e, startIndex: 5);
            return this;
        }

        public DA40SectionLineGenerator AddLength(double station)
        {
            var e = FormatDouble(station, 3, 8);
            this.Write(e, startIndex: 15);
            return this;
        }

        public DA40SectionLineGenerator AddArcRadius(double radius)
        {
            var e = FormatDouble(radius, 4, 12);
            this.Write(e, startIndex: 23);
            return this;
        }

        public DA40SectionLineGenerator AddDirectionAngle(Autodesk.AutoCAD.Geometry.Vector2d direction)
        {
            var v = CADGraphicsConverter.FromCADVector(direction);
            // Angle from the Y axis in degrees, moved into 0 to 360 before conversion to gon; e.g.
            // -90 degrees becomes 270 and then 300 gon.
            var angleDeg = v.GetAngleDeg(MyUtilities.Geometry.Vector2d.YAxis);
            if(angleDeg < 0)  angleDeg += 360;
            var gon = AngleConverter.DegToGon(angleDeg);
            var x = FormatDouble(gon, 7, 12);
            this.Write(x, startIndex: 44);
            return this;
        }

        public DA40SectionLineGenerator AddClothoideParameterStation(double parameter)
        {
            var e = FormatDouble(parameter, 3, 9);
            this.Write(e, startIndex: 35);
            return this;
        }

        public DA40SectionLineGenerator AddPoint(Autodesk.AutoCAD.Geometry.Point2d p)
        {
            // X fills columns 56 to 67 and Y fills 68 to 79, the last column of the 80-character
            // buffer.
            var x = FormatDouble(p.X, 3, 12);
            var y = FormatDouble(p.Y, 3, 12);
            this.Write(x, startIndex: 56);
            this.Write(y, startIndex: 68);
            return this;
        }
        public string GetLine()
        {
            return this.GetLineInternal();
        }
    }
}
