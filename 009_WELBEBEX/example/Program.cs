// Example of the C123Yard module's part for 009 WELBEBEX: it creates a drawing in the module's
// stand-in (two axes with gradient, widths and cross slopes, two surfaces, an area proof, blocks
// with labelled references, a 3D polyline, a cross section with terrains) and opens the dialog
// named on the command line, as the module does for its commands; then it prints what the
// drawing holds. Modal dialogs take their answers from standard input (see DialogAnswers).
//   WelbebexExample axopt|flaecheopt|qs|da66grid|kote|polyseg|linie|blockpruef|terrain|txt2da11 ["x,y[,z];..."]
// The second argument gives the points picked in the drawing, in order.
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using C123Yard;
using WELBEBEX;

namespace C123Yard.Examples
{
	public static class WelbebexModule
	{
		/// <summary>A fresh drawing with the objects the dialogs work on.</summary>
		public static YardDrawing CreateDrawing()
		{
			var d = Yard.Drawing = new YardDrawing();
			AxisData a = d.AddAxis("Achse 1", 0, 0, 0, 100, 0, 200, 50);
			a.Heights.Add(new[] { 0.0, 100 });
			a.Heights.Add(new[] { 100.0, 101 });
			a.Heights.Add(new[] { 223.6, 102 });
			foreach (var w in a.Widths) { w.Add(new[] { 0.0, 3.0, 1 }); w.Add(new[] { 200.0, 3.5, 1 }); }
			a.Slopes[0].Add(new[] { 0.0, 0.025 }); a.Slopes[0].Add(new[] { 100.0, 0.025 });
			a.Slopes[1].Add(new[] { 0.0, -0.025 }); a.Slopes[1].Add(new[] { 100.0, -0.025 });
			d.AddAxis("Achse 2", 1000, 0, 100, 80, 100).Heights.Add(new[] { 1000.0, 95 });
			d.CurrentAxis = 0;
			d.Surfaces.Add("Urgelände");
			d.Surfaces.Add("Planung");
			d.AddAreaProof("Fläche 1", 0, 0, 10, 0, 10, 10, 0, 10);
			d.AddAreaProof("Fläche 2", 20, 0, 30, 0, 25, 8);
			d.CurrentAreaProof = 0;
			d.Blocks["KOTE"] = new[] { "NR", "HOEHE", "STATION" }.ToList();
			d.Blocks["SCHACHT"] = new[] { "NR", "DECKEL" }.ToList();
			double[][] shafts = { new[] { 0.0, 0 }, new[] { 10.0, 0 }, new[] { 20.0, 5 }, new[] { 30.0, 5 } };
			string[] numbers = { "1", "2", "3", "3" };
			for (int i = 0; i < shafts.Length; i++)
			{
				var r = new BlockRefData { Block = "SCHACHT", X = shafts[i][0], Y = shafts[i][1] };
				r.Attributes["NR"] = numbers[i];
				r.Attributes["DECKEL"] = (100 + i).ToString(CultureInfo.InvariantCulture);
				d.BlockRefs.Add(r);
			}
			d.Layers.Add("Leitungen");
			d.Linetypes.Add("DASHED");
			d.Polylines[0x2A] = new[] { new[] { 0.0, 0, 100 }, new[] { 10.0, 0, 101 }, new[] { 20.0, 0, 100.5 } }.ToList();
			SectData s = d.AddSect(false, "QP 0+050", 0, 50);
			s.AddTerrain("TERR_0", "Urgelände", -10, 99, 0, 100, 10, 99.5);
			s.AddTerrain("TERR_1", "Planum", -5, 99.8, 5, 99.8);
			return d;
		}

		/// <summary>Opens the dialog as the module's command does; null for an unknown name.</summary>
		public static Form Dialog(string name, ComManager mgr)
		{
			switch (name)
			{
				case "axopt": return new CDlg123AXOPT(mgr);
				case "flaecheopt": return new CDlg123FLAECHEOPT(mgr);
				case "qs": return new CDlg123QS_(mgr);
				case "kote": return new Dlg123AXKOTE(mgr, new double[0]);
				case "polyseg": return new Dlg123POLYSEG(mgr, 0x2A, new double[0]);
				case "linie": return new CDlg123LINIE(mgr);
				case "blockpruef": return new Dlg123BLOCKPRUEF(mgr);
				case "terrain": return new DlgSelectTerrainLine(mgr, false);
				case "txt2da11": return new CDlg123TXT2DA11();
			}
			return null;
		}

		public static void Report(YardDrawing d, ComManager mgr)
		{
			foreach (AxisData a in d.Axes)
				Console.WriteLine("Achse " + a.Index + " \"" + a.Description + "\"" + (a.Erased ? " gelöscht" : "") + ": Breiten L " + a.Widths[0].Count + " R " + a.Widths[1].Count
					+ ", Querneigungen L " + a.Slopes[0].Count + " R " + a.Slopes[1].Count);
			foreach (AreaProofData p in d.AreaProofs)
				Console.WriteLine("Fläche " + p.Index + " \"" + p.Description + "\": " + p.Vertices.Count + " Punkte, " + p.Area.ToString("F2", CultureInfo.InvariantCulture) + " m²");
			foreach (BlockRefData r in d.BlockRefs)
				Console.WriteLine("Block " + r.Block + " " + r.X.ToString(CultureInfo.InvariantCulture) + "," + r.Y.ToString(CultureInfo.InvariantCulture) + " " + string.Join(" ", r.Attributes.Select(kv => kv.Key + "=" + kv.Value)));
			foreach (LineData l in d.Lines)
				Console.WriteLine("Linie (" + l.Layer + ", " + l.Linetype + "): " + l.Points.Count + " Punkte");
			for (int i = 0; i < mgr.IQSectMultiInsert.GetQSectInsertCount(); i++)
			{
				double st; string descr;
				mgr.IQSectMultiInsert.GetQSect(i, out st, out descr);
				Console.WriteLine("Querprofil \"" + descr + "\" bei " + st.ToString("F3", CultureInfo.InvariantCulture));
			}
		}
	}

	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			YardDrawing d = WelbebexModule.CreateDrawing();
			if (args.Length > 1)
				foreach (string p in args[1].Split(';'))
					d.Picks.Enqueue(p.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
			var mgr = new ComManager();
			DialogAnswers.Input = Console.In;
			DialogAnswers.Attach();
			if (args.Length > 0 && args[0] == "da66grid")
				Console.WriteLine(new C123DA66IMPORT(mgr).ShowDialog());
			else
			{
				Form f = args.Length > 0 ? WelbebexModule.Dialog(args[0], mgr) : null;
				if (f == null)
				{
					Console.WriteLine("WelbebexExample axopt|flaecheopt|qs|da66grid|kote|polyseg|linie|blockpruef|terrain|txt2da11 [\"x,y[,z];...\"]");
					return 1;
				}
				Console.WriteLine(f.ShowDialog());
			}
			WelbebexModule.Report(d, mgr);
			return 0;
		}
	}
}
