// Example of the C123Yard module's part for 015 C123GUI: it creates a drawing in the module's
// stand-in (an axis with three cross sections with terrains, table rows and areas, a longitudinal
// section, an axis group with area types and a billing position) and opens the section options
// for the active cross or longitudinal section, or the cross-section quantities, as the module
// does for its commands; then it prints the sections and quantities. Modal dialogs take their
// answers from standard input (see DialogAnswers).
//   C123GuiExample qsect|lsect|elling ["x,y[,z];..."]
// The second argument gives the points picked in the drawing, in order (a polyline by its id).
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using C123GUI;
using C123Yard;
using Interop.C123YardXRXLib;

namespace C123Yard.Examples
{
	public static class C123GuiModule
	{
		public static YardDrawing CreateDrawing()
		{
			var d = Yard.Drawing = new YardDrawing();
			d.AddAxis("Achse 1", 0, 0, 0, 100, 0);
			for (int i = 0; i < 3; i++)
			{
				double st = 20 * i;
				SectData s = d.AddSect(false, "QP " + st.ToString("0+000", CultureInfo.InvariantCulture), 0, st);
				s.AreaTypes.AddRange(new[] { "Abtrag", "Auftrag" });
				s.LengthTypes.Add("Böschung");
				s.AddTerrain("TERR_0", "Urgelände", -10, 100, 0, 100.5 + i, 10, 100);
				s.Terrains[0].BorderlineNumber = "10";
				s.AddTerrain("TERR_1", "Planum", -6, 99, 6, 99);
				s.Terrains[1].BorderlineNumber = "20";
				s.AddRow("ROW_0", "Urgelände", 1, true);
				s.AddRow("ROW_1", "Planum", 2, true);
				s.AddRow("ROW_2", "Abstände", 3, false);
				s.AddArea("AREA_0", "Abtrag", 10 + 2 * i, -5, 0, 5, 0, 5, 2 + i, -5, 2 + i);
				if (i > 0)
					s.AddArea("AREA_1", "Auftrag", 4, -9, 0, -6, 0, -6, -1);
			}
			SectData l = d.AddSect(true, "LS Achse 1", 0, 0);
			l.AddTerrain("TERR_0", "Urgelände", 0, 100, 50, 101, 100, 100);
			l.AddRow("ROW_0", "Stationen", 1, true);
			var g = new AxisGroupData { Index = 0, Description = "Achse 1", AxisIndex = 0 };
			g.AreaTypes.Add(new AreaTypeData { Name = "Abtrag", Description = "Fläche nach REB-VB 21.013", Upper = "Urgelände", Lower = "Planum", AccountPos = "1.10" });
			g.AreaTypes.Add(new AreaTypeData { Name = "Auftrag", Description = "Fläche nach REB-VB 21.013", Upper = "Planum", Lower = "Urgelände" });
			g.AccountPositions.Add("1.10|Bodenabtrag");
			d.AxisGroups.Add(g);
			d.Polylines[0x51] = new[] { new[] { -2.0, 99 }, new[] { 2.0, 99 }, new[] { 2.0, 98 }, new[] { -2.0, 98 }, new[] { -2.0, 99 } }.ToList();
			d.ActiveSect = d.Sects[0];
			return d;
		}

		public static void Report(YardDrawing d)
		{
			foreach (SectData s in d.Sects.Where(x => !x.Erased))
			{
				Console.WriteLine((s.IsLSect ? "LS " : "QS ") + s.Index + " \"" + s.Description + "\": Gelände " + string.Join(", ", s.Terrains.Select(t => t.Name + " " + t.Description + " (" + t.Vertices.Count + ")"))
					+ "; Zeilen " + string.Join(", ", s.Rows.Select(r => r.Description + (r.Draw != 0 ? "" : " -")))
					+ "; Flächen " + string.Join(", ", s.Areas.Select(a => a.AreaType + " " + a.Value.ToString("F3", CultureInfo.InvariantCulture))));
			}
			var axData = new Co123AxisDataClass();
			foreach (AxisGroupData g in d.AxisGroups)
			{
				axData.SetActive(g.Index);
				foreach (AreaTypeData t in g.AreaTypes)
					Console.WriteLine("Masse " + g.Description + " " + t.Name + " (Pos. " + t.AccountPos + "): " + axData.GetAreaTypeSum(t.Name).ToString("F3", CultureInfo.InvariantCulture));
				Console.WriteLine("Positionen " + string.Join(", ", g.AccountPositions) + "; Nullprofile " + string.Join(", ", g.NullQSects.Select(n => n.Key.ToString(CultureInfo.InvariantCulture) + " " + n.Value)));
			}
		}
	}

	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			YardDrawing d = C123GuiModule.CreateDrawing();
			if (args.Length > 1)
				foreach (string p in args[1].Split(';'))
					d.Picks.Enqueue(p.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
			DialogAnswers.Input = Console.In;
			DialogAnswers.Attach();
			string what = args.Length > 0 ? args[0] : "";
			if (what == "lsect")
				d.ActiveSect = d.Sects.First(s => s.IsLSect);
			var opt = new C123SECTOPT();
			if (what == "qsect" || what == "lsect")
			{
				var dlg = new dlgSectOpt();
				dlg.Initialize(ref opt);
				Console.WriteLine(dlg.ShowDialog());
			}
			else if (what == "elling")
			{
				var dlg = new dlg123QSElling();
				dlg.Initialize(ref opt);
				Console.WriteLine(dlg.ShowDialog());
			}
			else
			{
				Console.WriteLine("C123GuiExample qsect|lsect|elling [\"x,y[,z];...\"]");
				return 1;
			}
			C123GuiModule.Report(d);
			return 0;
		}
	}
}
