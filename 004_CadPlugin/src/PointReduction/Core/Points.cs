using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using MyUtilities.Geometry;

namespace CadPlugin.PointReduction
{
    /// <summary>The points of one XYZ file.</summary>
    public class Points
    {
        public List<Point3d> AllPoints { get; } = new List<Point3d>();
        public int TotalPoints => AllPoints.Count;
    }

    /// <summary>
    /// Reads an XYZ points file: one point a line, x y z separated by blanks, tabs, ';' or ','
    /// (numbers with '.'); a line without three numbers is passed over.
    /// </summary>
    public static class PointsFileLoader
    {
        public static Points LoadPoints(StreamReader reader)
        {
            var points = new Points();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var parts = line.Split(new[] { ' ', '\t', ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3)
                    continue;
                if (double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                    double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y) &&
                    double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
                    points.AllPoints.Add(new Point3d(x, y, z));
            }
            return points;
        }
    }

    /// <summary>One pass of the reduction: the side of its square cells; with ApplyOffset the cells are shifted by half a side.</summary>
    public class PointsTableCellSettings
    {
        public PointsTableCellSettings(double cellLength, bool applyOffset)
        {
            CellLength = cellLength;
            ApplyOffset = applyOffset;
        }

        public double CellLength { get; }
        public bool ApplyOffset { get; }
    }

    /// <summary>What the user set: the largest height difference of a flat cell and the passes' cells.</summary>
    public class UserSettings
    {
        public double HeightDelta { get; set; }
        public List<PointsTableCellSettings> FieldLength { get; } = new List<PointsTableCellSettings>();

        public string GetCommaDelimitedLengths() =>
            string.Join(",", FieldLength.Select(f => DoubleHelper.ToStringInvariant(f.CellLength, 2, false)));
    }

    /// <summary>The result of one reduction.</summary>
    public class Statistics
    {
        public Statistics(UserSettings settings)
        {
            Settings = settings;
        }

        public UserSettings Settings { get; }
        public int TotalPointsCount { get; set; }
        public int PointsRemainingAfterReduction { get; set; }
        public double PointsProcessedDuration { get; set; }
    }

    /// <summary>The points left after the reduction.</summary>
    public class ReducedPoints
    {
        readonly List<Point3d> points = new List<Point3d>();

        public void Add(IEnumerable<Point3d> pts) => points.AddRange(pts);

        public IEnumerable<Point3d> GetAllTablePoints() => points;
    }

    /// <summary>
    /// The reduction: each pass lays a table of square cells over the points left by the passes
    /// before; a cell whose heights differ by less than HeightDelta is flat and keeps only the point
    /// nearest its mean height, any other cell keeps all its points.
    /// </summary>
    public static class ReductionRunner
    {
        public static void PerformCalculations(Points allPoints, UserSettings settings, Statistics stats, ReducedPoints result)
        {
            var watch = Stopwatch.StartNew();
            IEnumerable<Point3d> remaining = allPoints.AllPoints;
            foreach (var cell in settings.FieldLength)
            {
                double shift = cell.ApplyOffset ? cell.CellLength / 2 : 0;
                remaining = remaining
                    .GroupBy(p => (Math.Floor((p.X + shift) / cell.CellLength), Math.Floor((p.Y + shift) / cell.CellLength)))
                    .SelectMany(g =>
                    {
                        var pts = g.ToList();
                        if (pts.Max(p => p.Z) - pts.Min(p => p.Z) >= settings.HeightDelta)
                            return pts;
                        double mean = pts.Average(p => p.Z);
                        return new List<Point3d> { pts.OrderBy(p => Math.Abs(p.Z - mean)).First() };
                    })
                    .ToList();
            }
            var left = remaining.ToList();
            result.Add(left);
            watch.Stop();
            stats.PointsRemainingAfterReduction = left.Count;
            stats.PointsProcessedDuration = watch.Elapsed.TotalMilliseconds;
        }
    }

    /// <summary>Progress of a long job, shown by the CAD host's progress meter.</summary>
    public class ProgressBar : IDisposable
    {
        readonly Autodesk.AutoCAD.Runtime.ProgressMeter meter = new Autodesk.AutoCAD.Runtime.ProgressMeter();
        uint total;
        uint done;

        public void Start(uint steps, string message)
        {
            total = steps;
            done = 0;
            meter.SetLimit((int)steps);
            meter.Start(message);
        }

        public void PerformIteration()
        {
            done++;
            meter.MeterProgress();
        }

        public void SetToFull()
        {
            while (done < total)
                PerformIteration();
            Stop();
        }

        public void Stop() => meter.Stop();

        public void Dispose()
        {
            meter.Stop();
            meter.Dispose();
        }
    }
}
