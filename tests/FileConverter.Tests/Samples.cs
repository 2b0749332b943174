using System.IO;

namespace FileConverter.Tests
{
    /// <summary> Input files the tests write: one LandXML axis and one DA40/DA21 pair. </summary>
    static class Samples
    {
        // Axis "Axis 1": a 100 m line along X, a 50 m clothoid (A 100) into R 200 turning left,
        // then 50 m of that arc; points are written "Y X".
        public const string LandXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<LandXML xmlns=""http://www.landxml.org/schema/LandXML-1.2"" version=""1.2"">
  <Alignments>
    <Alignment name=""Axis 1"" length=""200"" staStart=""0"">
      <CoordGeom>
        <Line staStart=""0"" length=""100"" dir=""0"">
          <Start>0 0</Start>
          <End>0 100</End>
        </Line>
        <Spiral staStart=""100"" length=""50"" radiusStart=""INF"" radiusEnd=""200"" constant=""100"" theta=""0.125"" rot=""ccw"" spiType=""clothoid"" dirStart=""0"" dirEnd=""0.125"">
          <Start>0 100</Start>
          <PI>0 133.360655951</PI>
          <End>2.081009340 149.921931494</End>
        </Spiral>
        <Curve staStart=""150"" length=""50"" radius=""200"" rot=""ccw"" dirStart=""0.125"" dirEnd=""0.375"">
          <Start>2.081009340 149.921931494</Start>
          <Center>200.520542786 124.986984817</Center>
          <End>14.419018404 198.241490634</End>
        </Curve>
      </CoordGeom>
      <Profile>
        <ProfAlign name=""P1"">
          <PVI>0 100</PVI>
          <CircCurve radius=""5000"" length=""20"">100 101</CircCurve>
          <PVI>200 100.5</PVI>
        </ProfAlign>
      </Profile>
    </Alignment>
  </Alignments>
</LandXML>";

        /// <summary> An 80-column DA40 record: axis, station, length, radius, A, direction (gon), x, y. </summary>
        public static string Da40Line(int axis, double station, double length, double radius, double a, double dirGon, double x, double y)
            => "040" + axis.ToString().PadLeft(2) + F(station, 3, 10) + F(length, 3, 8) + F(radius, 4, 12)
               + F(a, 3, 9) + F(dirGon, 7, 12) + F(x, 3, 12) + F(y, 3, 12);

        static string F(double d, int decimals, int width)
            => d.ToString("0." + new string('0', decimals), System.Globalization.CultureInfo.InvariantCulture).PadLeft(width);

        // Axis 1: a 100 m line heading east (100 gon from Y), then its end point.
        public static string Da40 => Da40Line(1, 0, 100, 0, 0, 100, 0, 0) + "\r\n" + Da40Line(1, 100, 0, 0, 0, 100, 100, 0) + "\r\n";

        // DA21: station (5..14), height (15..22), radius (23..33).
        public static string Da21 => "021 1" + "     0.000" + " 100.000" + "      0.000" + "\r\n"
                                   + "021 1" + "    50.000" + " 101.000" + "   5000.000" + "\r\n"
                                   + "021 1" + "   100.000" + " 100.500" + "      0.000" + "\r\n";

        public static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fc-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Write(string dir, string name, string text)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }
    }
}
