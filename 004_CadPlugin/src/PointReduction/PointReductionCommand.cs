using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.PointReduction.CAD;
using CadPlugin.PointReduction.PerformanceTesting;

namespace CadPlugin.PointReduction
{
    /// <summary>123ReduceXYZ and 123ReduceXYZPerformanceTest.</summary>
    public static class PointReductionCommand
    {
        /// <summary>
        /// Reduces the points of an XYZ file by the user's settings, shows the statistics, writes the
        /// points left to "&lt;file&gt;_reduced.xyz" beside it and draws them.
        /// </summary>
        public static void Run(Document doc)
        {
            var ofd = new OpenFileDialog { CheckFileExists = true, Filter = "XYZ files (*.xyz;*.dat;*.data)|*.xyz;*.dat;*.data|All Files (*.*)|*.*" };
            if (ofd.ShowDialog() != DialogResult.OK)
                return;
            Points points;
            using (var sr = new StreamReader(ofd.FileName))
                points = PointsFileLoader.LoadPoints(sr);
            var output = new EditorOutput(doc);
            // An empty file ends the command before the settings are asked for.
            if (points.TotalPoints == 0)
            {
                output.Write("Keine Punkte in der Datei.\n");
                return;
            }
            var settings = UserSettingsHelper.GetUserSettings(doc.Editor);
            // A null result ends the command without output.
            if (settings == null)
                return;

            var stats = new Statistics(settings) { TotalPointsCount = points.TotalPoints };
            var reduced = new ReducedPoints();
            ReductionRunner.PerformCalculations(points, settings, stats, reduced);
            output.Write($"Punkte gesamt: {stats.TotalPointsCount}\n");
            output.Write($"Punkte nach Reduktion: {stats.PointsRemainingAfterReduction}\n");
            output.Write($"Dauer: {DoubleHelper.ToStringInvariant(stats.PointsProcessedDuration, 0)} ms\n");

            // "points.dat" becomes "points_reduced.xyz" in the same folder; the extension is
            // always .xyz, and an existing file is overwritten.
            string resultFile = Path.Combine(Path.GetDirectoryName(ofd.FileName), Path.GetFileNameWithoutExtension(ofd.FileName) + "_reduced.xyz");
            // One point per line, space-separated with three decimals.
            File.WriteAllLines(resultFile, reduced.GetAllTablePoints().Select(p =>
                DoubleHelper.ToStringInvariant(p.X, 3) + " " + DoubleHelper.ToStringInvariant(p.Y, 3) + " " + DoubleHelper.ToStringInvariant(p.Z, 3)));
            output.Write("Ergebnis: " + resultFile + "\n");
            // Drawing comes after the file is written, so the file exists even if drawing fails.
            PointCadDrawer.DrawReducedPoints(doc.Database, reduced);
        }

        /// <summary>
        /// Runs the reduction with the performance test's settings on one file (several height
        /// deltas) or on several files (one height delta) and writes the HTML report.
        /// </summary>
        public static void RunPerformanceTests(Document doc)
        {
            var pko = new PromptKeywordOptions("Test:");
            pko.Keywords.Add("Einzeln");
            pko.Keywords.Add("Mehrere");
            var kw = doc.Editor.GetKeywords(pko);
            if (kw.Status != PromptStatus.OK)
                return;
            var pso = new PromptStringOptions("Height deltas (split by ';'):") { DefaultValue = "0.1;0.3" };
            var deltas = doc.Editor.GetString(pso);
            if (deltas.Status != PromptStatus.OK)
                return;
            // Parts that do not parse are skipped, so "0.1;x;0.3" gives [0.1, 0.3].
            var heights = deltas.StringResult.Split(';')
                .Select(s => DoubleHelper.TryParseInvariant(s, out double d) ? (double?)d : null)
                .Where(d => d != null).Select(d => d.Value).ToArray();
            // With no valid height delta, no test runs.
            if (heights.Length == 0)
                return;
            // Any keyword other than "Mehrere" runs the single-file test.
            TestRunner.RunPerformanceTest(kw.StringResult == "Mehrere" ? TestRunner.TestType.MultipleFiles : TestRunner.TestType.SingleFile, heights);
        }
    }
}
