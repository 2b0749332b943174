using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using CadPlugin.Sewage.Plannings;

namespace CadPlugin.Sewage.Persistence
{
	/// <summary>
	/// The planning labels' settings, kept per user in TALNORIO/SewageLabels.txt: one line per
	/// label, "name;visible;drawAsFinal;textSize;colour (ARGB)".
	/// </summary>
	static class DataPersistence
	{
		internal static string LabelsFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "TALNORIO", "SewageLabels.txt");

		/// <summary> Sets the labels named in the file; without the file the defaults stay. </summary>
		internal static void LoadLabels(TextDisplayOrdered labels)
		{
			if (!File.Exists(LabelsFile))
				return;
			var all = labels.ShaftDisplayOrder.Concat(labels.PipeDisplayOrder).ToList();
			foreach (var line in File.ReadAllLines(LabelsFile))
			{
				var parts = line.Split(';');
				if (parts.Length < 5)
					continue;
				foreach (var label in all.Where(x => x.Name == parts[0]))
				{
					label.Visible = parts[1] == "1";
					label.DrawAsFinal = parts[2] == "1";
					label.TextSize = double.Parse(parts[3], CultureInfo.InvariantCulture);
					label.TextColor = Color.FromArgb(int.Parse(parts[4], CultureInfo.InvariantCulture));
				}
			}
		}
	}
}
