using System.Collections.Generic;

namespace CadPlugin.PointReduction.PerformanceTesting
{
    /// <summary>Where the performance test and the command write their lines.</summary>
    public interface ITestOutput
    {
        void Write(string s);
    }

    /// <summary>One file of the performance test: its points, the settings tried and their statistics.</summary>
    public class SingleFileTestResults
    {
        public string FileName { get; set; }
        public Points PointsData { get; set; }
        public List<UserSettings> Settings { get; set; } = new List<UserSettings>();
        public List<Statistics> Stats { get; } = new List<Statistics>();
    }

    /// <summary>The cell settings the performance test tries, each with the given height delta.</summary>
    public static class PerformanceTestsData
    {
        static readonly double[][] Lengths =
        {
            new[] { 1.0 }, new[] { 2.0 }, new[] { 5.0 }, new[] { 10.0 },
            new[] { 2.0, 2.0 }, new[] { 5.0, 5.0 }, new[] { 1.0, 2.0, 5.0 }, new[] { 2.0, 2.0, 5.0, 5.0 },
        };

        public static IEnumerable<UserSettings> CreateTestSettings(double deltaHeight)
        {
            foreach (var lengths in Lengths)
            {
                var settings = new UserSettings { HeightDelta = deltaHeight };
                double previous = -1;
                foreach (var l in lengths)
                {
                    settings.FieldLength.Add(new PointsTableCellSettings(l, previous == l));
                    previous = l;
                }
                yield return settings;
            }
        }
    }
}
