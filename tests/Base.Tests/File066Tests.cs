using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Format066Holder;
using Xunit;

namespace Base.Tests
{
    public class File066Tests
    {
        static readonly string[] Lines =
        {
            "66      1    10500 1       0 100500    1250 101000    2500 101500    3750 102000",
            "66      1    10500 2    5000 102500",
            "66      2    10500 1   -1001  99000    6000  99250",
            "66      1     2010 1       0  98000    2000  98500",
        };

        static string TempFile(params string[] lines)
        {
            var file = Path.Combine(Path.GetTempPath(), "base-tests-" + Guid.NewGuid().ToString("N") + ".066");
            File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n");
            return file;
        }

        [Fact]
        public void ReadsStationsLevelsAndPointsAndWritesThemBack()
        {
            var file = TempFile(Lines);

            var axis = File066.LoadFile(file).GetAllAxes().Single();
            var stations = axis.GetStations();
            Assert.Equal(new[] { 2.01, 10.5 }, stations.Select(s => s.Distance));
            var level1 = stations[1].GetLevel(1);
            Assert.Equal(5, level1.NumberOfPoints);
            Assert.Equal(new Point2D(5, 102.5), level1.Points[4]);
            Assert.Equal(new Point2D(-1.001, 99), stations[1].GetLevel(2).Points[0]);

            File066.axis = axis;
            File066.SaveFile(file, new List<int> { 1, 2 }, Export066Order.BY_STATIONS);
            Assert.Equal(new[] { Lines[3], Lines[0], Lines[1], Lines[2] }, File.ReadAllLines(file));
            File066.SaveFile(file, new List<int> { 2, 1 }, Export066Order.BY_LEVELS);
            Assert.Equal(new[] { Lines[2], Lines[3], Lines[0], Lines[1] }, File.ReadAllLines(file));
            File.Delete(file);
        }

        [Fact]
        public void BadLineThrowsFormatExceptionWithItsNumber()
        {
            var file = TempFile(Lines[3], "66      x        0 1       0  98000");

            var e = Assert.Throws<FormatException>(() => File066.LoadFile(file));
            Assert.StartsWith("Line 2 has data in invalid format", e.Message);
            File.Delete(file);
        }

        [Fact]
        public void PointWithABlankYAtTheLineEndIsLeftOut()
        {
            var file = TempFile(Lines[3], "66      2     2010 1    5000");

            var station = File066.LoadFile(file).GetAllAxes().Single().GetStations().Single();
            Assert.Equal(0, station.GetLevel(2).NumberOfPoints);
            Assert.Equal(2, station.GetLevel(1).NumberOfPoints);
            File.Delete(file);
        }
    }
}
