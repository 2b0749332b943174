/*
 * Runs the point reduction over files chosen in open-file dialogs, then writes an HTML report
 * comparing the results. In single-file mode, one file is tested once for each given height delta.
 * In multiple-files mode, every selected file is tested with only the first height delta. Each
 * test runs on its own task, and inside it one task runs for each settings set from
 * PerformanceTestsData, filling one Statistics per set. After every task finishes, the runner
 * checks for failures and empty files, compares duplicate paths, writes the report to a fixed
 * relative file name, and opens that file with the default program.
 */
using CadPlugin.PointReduction.CAD;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace CadPlugin.PointReduction.PerformanceTesting
{
	class TestRunner
	{
		static bool DetailedReport = true;

		public enum TestType
		{
			SingleFile,
			MultipleFiles
		}

		/// <summary>
		/// Returns null when the first dialog is cancelled. In multiple mode, the dialog reopens
		/// after each pick until it is cancelled, so the same path can be added more than once.
		/// </summary>
		static List<string> GetFiles(TestType type)
		{
			string Filter = "XYZ files (*.xyz;*.dat;*.data)|*.xyz;*.dat;*.data|All Files (*.*)|*.*";
			List<string> files = null;
			switch (type)
			{
				case TestType.SingleFile:
					{
						var ofd = new System.Windows.Forms.OpenFileDialog();
						ofd.CheckFileExists = true;
						ofd.Filter = Filter;

						if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
							files = new List<string>() { ofd.FileName };
					}
					break;
				case TestType.MultipleFiles:
					{
						while (true)
						{
							var ofd = new System.Windows.Forms.OpenFileDialog();
							ofd.CheckFileExists = true;
							ofd.Filter = Filter;

							if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
							{
								if (files == null) files = new List<string>();
								files.Add(ofd.FileName);
							}
							else
								break;
						}
					}
					break;
			}
			return files;
		}

		public static void RunPerformanceTest(TestType test, double[] deltaHeights)
		{
			var testResults = new List<SingleFileTestResults>();
			double[] heights = null;

			var files = GetFiles(test);
			if (files == null)
				return;

			switch (test)
			{
				case TestType.SingleFile:
					heights = deltaHeights;
					// One result is created per height and all share the file name, so
					// heights[index] lines up with testResults[index].
					testResults = deltaHeights.Select(x => new SingleFileTestResults() { FileName = files[0] }).ToList();
					break;
				case TestType.MultipleFiles:
					// Multiple mode reads only deltaHeights[0], so the array needs at least one
					// element.
					var deltaHeight = deltaHeights[0];
					heights = Enumerable.Repeat(deltaHeight, files.Count).ToArray();
					testResults = files.Select(x => new SingleFileTestResults() { FileName = x }).ToList();
					break;
			}


			var watchGlobal = Stopwatch.StartNew();
			var tests = new Task[testResults.Count];
			double[] filesProcessingTimeMs = new double[testResults.Count];
			for (int i = 0; i < testResults.Count; i++)
			{
				// The loop variable is copied so each lambda captures its own index.
				int index = i;
				var tsk = Task.Run(() =>
				{
					var watch = Stopwatch.StartNew();
					SingleFileTests(testResults[index], heights[index]);
					watch.Stop();
					// Each task writes only its own slot, which lets the timing array be shared
					// without locking.
					filesProcessingTimeMs[index] = watch.ElapsedMilliseconds;
				});
				tests[i] = tsk;
			}
			// Polls every 200 ms instead of blocking on the tasks; the loop ends once all tasks
			// have finished, whether they succeed, fault or are cancelled.
			var alltasks = Task.Run(() => Task.WhenAll(tests));
			while (true)
			{
				if (alltasks.IsCompleted)
					break;
				Task.Delay(200).Wait();
			}
			if (alltasks.Status != TaskStatus.RanToCompletion)
			{
				var err = alltasks.Exception != null ? alltasks.Exception.GetBaseException().Message : "Cancelled.";
				System.Windows.Forms.MessageBox.Show("Performance test failed: " + err, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}
			// SingleFileTests returns before adding any Statistics when a file has no points, so
			// an empty Stats list marks that file.
			if (testResults.Any(x => x.Stats.Count == 0))
			{
				System.Windows.Forms.MessageBox.Show("A selected file contains no points.", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}

			// The global time also includes up to 200 ms of polling delay.
			watchGlobal.Stop();
			if (test == TestType.MultipleFiles)
				VerifyMultipleFilesResults(testResults);
			var txt = PrintMultipleFilesTestResultsHtml(testResults, filesProcessingTimeMs, watchGlobal.ElapsedMilliseconds, test);
			var filePath = "reduce test results.html";
			System.IO.File.WriteAllText(filePath, txt);
			System.Diagnostics.Process.Start(filePath);
		}
		/// <summary>
		/// Compares resulting stats for multiple files in search for duplicate files
		/// </summary>
		private static void VerifyMultipleFilesResults(List<SingleFileTestResults> results)
		{
			// Only pairs with identical path strings are compared. In multiple mode they share the
			// same height delta, so their remaining-point counts per settings set are expected to
			// be equal.
			var paths = results.Select(x => x.FileName).ToArray();
			for (int i = 0; i < paths.Length - 1; i++)
			{
				for (int j = i + 1; j < paths.Length; j++)
				{
					if (paths[i] == paths[j])
					{
						var notMatchingStats = "";
						for (int k = 0; k < results[i].Stats.Count; k++)
							if (!ValidateResults(results[i].Stats[k], results[j].Stats[k]))
							{
								// The lengths of every mismatching settings set are joined with "
								// / " into a single message for the pair.
								notMatchingStats += results[i].Stats[k].Settings.GetCommaDelimitedLengths() + " / ";
							}
						if (notMatchingStats != "")
						{
							var msg = string.Format("Results for files \"({0}){1}\" and \"({2}){3}\" do not match!", i, System.IO.Path.GetFileName(paths[i]), j, System.IO.Path.GetFileName(paths[j])) +
								"Lengths: " + notMatchingStats;
							System.Windows.Forms.MessageBox.Show(msg, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
						}
					}
				}
			}
		}

		/// <summary>
		/// Two runs are treated as matching when their remaining-point counts are equal; no other
		/// statistic is checked.
		/// </summary>
		private static bool ValidateResults(Statistics left, Statistics right)
		{
			if (left.PointsRemainingAfterReduction != right.PointsRemainingAfterReduction)
				return false;

			return true;
		}
		private static void SingleFileTests(SingleFileTestResults results, double deltaHeight)
		{
			Points allPoints;
			using (var sr = new System.IO.StreamReader(results.FileName))
			{
				allPoints = PointsFileLoader.LoadPoints(sr);
			}
			if (allPoints.TotalPoints == 0)
				return;
			results.PointsData = allPoints;

			var settings = PerformanceTestsData.CreateTestSettings(deltaHeight);
			results.Settings = settings.ToList();

			Func<double, string> convert = (double d) =>
				DoubleHelper.ToStringInvariant(d, 2, false);

			// for each field length configuration
			// run points elimination
			int index = 0;
			var tasks = new Task[settings.Count()];
			foreach (var sett in settings)
			{
				// Each Statistics is added to Stats in settings order before its task starts, so
				// Stats[k] corresponds to Settings[k].
				var stat = new Statistics(sett);
				results.Stats.Add(stat);
				tasks[index] = Task.Run(() => CalculateReductionForSingleSettings(stat, allPoints, convert, index, sett));
				index++;
			}
			// WaitAll rethrows task failures, which faults this file's outer task and leads to the
			// error box in RunPerformanceTest.
			Task.WaitAll(tasks);
		}
		private static void CalculateReductionForSingleSettings(Statistics stats, Points allPoints, Func<double, string> convert, int index, UserSettings sett)
		{
			ReducedPoints pointsToPlot = new ReducedPoints();

			ReductionRunner.PerformCalculations(allPoints, sett, stats, pointsToPlot);
			// The total is stored after the calculation so the report can divide by it to get
			// percentages.
			stats.TotalPointsCount = allPoints.TotalPoints;
		}

		private static string PrintMultipleFilesTestResultsHtml(
			List<SingleFileTestResults> results, 
			double[] fileTimesMs, 
			double totalTimeMs,
			TestType test)
		{
			StringBuilder sb = new StringBuilder();
			// header
			sb.Append("<html><head>");
			sb.Append(@"<style> table {border-collapse: collapse}td{border-left:1px solid black; padding:3px 5px;} td{border-bottom:1px solid black;} .mycolor{background-color:lightgrey} tr:hover { border: 2px solid black}.best10Percent {background-color: #e8b9b9}.minimumPoint { background-color: #aae6aa}</style>");
			sb.Append("</head><body>");

			//data
			sb.Append("<table>");

			// header with path names
			var cellCount = test == TestType.SingleFile ? 4 : 3;
			var deltaZ = test == TestType.MultipleFiles ? "<td>Delta Z</td>" : "";
			var pathsHtml = string.Format("<tr><td stlye='padding-right:10px;'>Lengths</td>{0}<td colspan='{1}'>", deltaZ, cellCount) +
				string.Join(string.Format("</td><td colspan='{0}'>", cellCount), results.Select(x => System.IO.Path.GetFileName(x.FileName))) +
				"</td></tr>";
			sb.Append(pathsHtml);

			var resultCount = results.Count;

			// columns
			pathsHtml = "<tr><td>&nbsp</td>";
			for (int i = 0; i < resultCount; i++)
			{
				if (test == TestType.SingleFile)
					pathsHtml += "<td>delta Z</td>";
				else
					if (i == 0) pathsHtml += "<td></td>";

				pathsHtml += "<td>Remaining pts</td><td>Time</td><td>Percent</td>";
			}
			pathsHtml += "</tr>";
			sb.Append(pathsHtml);

			var smallestRemainingPts = new int[results.Count];
			var percentile90thRemainingPts = new int[results.Count];

			for (int j = 0; j < results.Count; j++)
			{
				var result = results[j];
				var ptsRemaining = result.Stats.Select(x => x.PointsRemainingAfterReduction).OrderBy(x => x).ToList();
				// For example, with 50 settings sets the index is (int)5.5 = 5, the sixth-smallest
				// remaining count; every row at or below that count gets the best10Percent class.
				var index75 = (int)(ptsRemaining.Count * 0.11);
				percentile90thRemainingPts[j] = ptsRemaining[index75];
				smallestRemainingPts[j] = ptsRemaining[0];
			}

			// rows
			for (int i = 0; i < results[0].Settings.Count; i++)
			{
				pathsHtml = "";
				sb.Append("<tr>");
				// The row label comes from the first result's lengths, which assumes every result
				// lists its settings in the same order.
				var cellTable = String.Join(",", results[0].Settings[i].FieldLength.Select(x => x.CellLength.ToString() + (x.ApplyOffset ? "(o)" : "")));
				pathsHtml += "<td>" + cellTable + "</td>";
				sb.Append(pathsHtml);
				pathsHtml = "";

				// minPerc is the lowest remaining percentage across all results for this settings
				// row. For instance, 40 remaining out of 1000 gives 4%, and cells equal to it
				// within 0.0001 get a thick border.
				var minPerc = results.Min(x =>
				{
					var r = x.Stats[i];
					return (100.0 * r.PointsRemainingAfterReduction) / r.TotalPointsCount;
				});
				// columns
				for (int j = 0; j < results.Count; j++)
				{
					var result = results[j];
					var s = result.Stats[i];
					var isSmallestNumOfPoints = s.PointsRemainingAfterReduction <= smallestRemainingPts[j];
					var isClosestTo75Perc = s.PointsRemainingAfterReduction <= percentile90thRemainingPts[j];
					// Column groups alternate grey. Because the style sheet defines .minimumPoint
					// after .best10Percent after .mycolor, green overrides red, and red overrides
					// grey, when several classes apply.
					string htmlTableClass = @"class='";
					if (j%2==0)
						htmlTableClass+= @" mycolor ";
					if (isClosestTo75Perc) htmlTableClass += @" best10Percent ";
					if (isSmallestNumOfPoints) htmlTableClass += @"minimumPoint ";
					htmlTableClass += @"'";

					// In single mode every group shows its own coloured delta cell. In multiple
					// mode the delta is written once, uncoloured, into the shared column.
					if (j == 0 || test == TestType.SingleFile)
					{
						var delta = result.Settings[i].HeightDelta;
						var deltaColor = test == TestType.SingleFile ? htmlTableClass : "";
						pathsHtml += "<td " + deltaColor + ">" + DoubleHelper.ToStringInvariant(delta, 2, false) + "</td>";
					}

					pathsHtml += String.Format("<td {0}>{1}</td>", htmlTableClass, s.PointsRemainingAfterReduction);
					pathsHtml += String.Format("<td {0}>{1}ms</td>", htmlTableClass, s.PointsProcessedDuration);
					var remainingPerc = (100.0 * s.PointsRemainingAfterReduction) / s.TotalPointsCount;
					var borderMatchingMinRemaining = "";
					if (Math.Abs(remainingPerc - minPerc) < 0.0001)
						borderMatchingMinRemaining = " style='border:2px solid black' ";
					pathsHtml += "<td " + htmlTableClass + " " + borderMatchingMinRemaining + ">"
						+ DoubleHelper.ToStringInvariant(remainingPerc, 2, false) + "%</td>";
				}
				sb.Append(pathsHtml);
				sb.Append("</tr>");
			}


			// real time
			sb.Append("<tr><td colspan='1'>Real time</td>");
			if (test == TestType.MultipleFiles)
				sb.Append("<td></td>");
			var realtimes = fileTimesMs;
			foreach (var time in realtimes)
			{
				// Padding with cellCount - 2 blank cells puts the time under the Time header.
				// Single mode gives 2 blanks, the time, then 1 blank; multiple mode gives 1 blank,
				// the time, then 1 blank.
				sb.Append(string.Join("", Enumerable.Repeat("<td>&nbsp</td>", cellCount - 2)));
				// Milliseconds are divided by 1000 and shown as seconds with two decimals.
				sb.Append("<td>" + DoubleHelper.ToStringInvariant(time / 1000, 2, false) + "s</td>");
				sb.Append("<td></td>");
			}
			sb.Append("</tr>");
			// end data table
			sb.Append("</table>");
			sb.Append("<p>Total program running time: " + DoubleHelper.ToStringInvariant(totalTimeMs / 1000, 2, false) + "s</p>");
			// end page
			sb.Append("</body></html>");
			return sb.ToString();
		}
	}
}
