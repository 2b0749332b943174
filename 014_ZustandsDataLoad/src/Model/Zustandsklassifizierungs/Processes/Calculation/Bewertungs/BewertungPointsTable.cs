/*
 * Holds the fixed point offsets for each evaluation criterion. Each SetPoints overload writes
 * points only into the SingleBewertung feature fields its criterion affects and leaves the others
 * as they were. BewertungManager then sums those fields per feature. A criterion value without a
 * case leaves b unchanged.
 */
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs
{
	public class BewertungPointsTable
	{
		/// <summary>
		/// Flowing-water and rainwater systems lower the Dichteit sum by 50 and 30; SCHMUTZWASSER
		/// and MISCHWASSER add 30 Dichteit and 40 Betriebssicherheit.
		/// </summary>
		public static void SetPoints(SingleBewertung b, Entwasserungssystem e)
		{
			switch(e)
			{
				case Entwasserungssystem.NONE:
					b.Dichteit = 0;
					b.Betriebssicherheit=0;
					break;
				case Entwasserungssystem.FLIESSGEWASSER:
					b.Dichteit = -50;
					b.Betriebssicherheit=0;
					break;
				case Entwasserungssystem.REGENWASSER:
					b.Dichteit = -30;
					b.Betriebssicherheit=0;
					break;
				case Entwasserungssystem.SCHMUTZWASSER:
					b.Dichteit = 30;
					b.Betriebssicherheit=40;
					break;
				case Entwasserungssystem.MISCHWASSER:
					b.Dichteit = 30;
					b.Betriebssicherheit=40;
					break;
			}
		}
		/// <summary>
		/// Only WASSERGEFAHR adds points, 150 Dichteit; every other value, NONE included, sets 0.
		/// </summary>
		public static void SetPoints(SingleBewertung b, Abwasserart a)
		{
			if (a == Abwasserart.WASSERGEFAHR)
			{
				b.Dichteit = 150;
			}
			else
			{
				b.Dichteit = 0;
			}
		}
		/// <summary>
		/// Points rise with protection level: unset or outside 0, zone III B 20, III A 40, II 250
		/// and zone I 400, which on its own puts Dichteit at class 5 (10 + 400 = 410).
		/// </summary>
		public static void SetPoints(SingleBewertung b, WasserschutzzonePipe w)
		{
			switch(w)
			{
				case WasserschutzzonePipe.NONE:
					b.Dichteit = 0;
					break;
				case WasserschutzzonePipe.AUSSERHALB:
					b.Dichteit = 0;
					break;
				case WasserschutzzonePipe.ZONE_III_B:
					b.Dichteit = 20;
					break;
				case WasserschutzzonePipe.ZONE_III_A:
					b.Dichteit = 40;
					break;
				case WasserschutzzonePipe.ZONE_II:
					b.Dichteit = 250;
					break;
				case WasserschutzzonePipe.ZONE_I:
					b.Dichteit = 400;
					break;
			}
		}
		/// <summary>
		/// Changing-level and permanent groundwater both add 10 to Dichteit and Standsicherheit; a
		/// pipe above groundwater adds nothing.
		/// </summary>
		public static void SetPoints(SingleBewertung b, Grundwasserabstand g)
		{
			switch(g)
			{
				case Grundwasserabstand.NONE:
					b.Dichteit = 0;
					b.Standsicherheit=0;
					break;
				case Grundwasserabstand.OBERHALB:
					b.Dichteit = 0;
					b.Standsicherheit=0;
					break;
				case Grundwasserabstand.WECHSELZONE:
					b.Dichteit = 10;
					b.Standsicherheit=10;
					break;
				case Grundwasserabstand.GRUNDWASSER:
					b.Dichteit = 10;
					b.Standsicherheit=10;
					break;
			}
		}
		/// <summary>
		/// Clay raises only Standsicherheit (40), sandy soil both features (15 and 20), MITTEL only
		/// Dichteit (30).
		/// </summary>
		public static void SetPoints(SingleBewertung b,Bodenart o)
		{
			switch(o)
			{
				case Bodenart.NONE:
					b.Dichteit = 0;
					b.Standsicherheit=0;
					break;
				case Bodenart.TON:
					b.Dichteit = 0;
					b.Standsicherheit=40;
					break;
				case Bodenart.SANDIGER:
					b.Dichteit = 15;
					b.Standsicherheit=20;
					break;
				case Bodenart.MITTEL:
					b.Dichteit = 30;
					b.Standsicherheit=0;
					break;
			}
		}
		/// <summary>
		/// GESAMTER gives the most stability points (20); _09 affects only Standsicherheit, while
		/// _03 affects only Dichteit and Betriebssicherheit.
		/// </summary>
		public static void SetPoints(SingleBewertung b, LageUmfang l)
		{
			switch (l)
			{
				case LageUmfang.NONE:
					b.Dichteit = 0;
					b.Standsicherheit = 0;
					b.Betriebssicherheit=0;
					break;
				case LageUmfang.BORDER:
					b.Dichteit = 10;
					b.Standsicherheit = 10;
					b.Betriebssicherheit=20;
					break;
				case LageUmfang._03:
					b.Dichteit = 10;
					b.Standsicherheit = 0;
					b.Betriebssicherheit=20;
					break;
				case LageUmfang._09:
					b.Dichteit = 0;
					b.Standsicherheit = 10;
					b.Betriebssicherheit=0;
					break;
				case LageUmfang.GESAMTER:
					b.Dichteit = 10;
					b.Standsicherheit = 20;
					b.Betriebssicherheit=20;
					break;
			}
		}
		/// <summary>
		/// Only JA adds 10 Dichteit; NEIN and NONE set 0, the same values the shaft overload below
		/// uses.
		/// </summary>
		public static void SetPoints(SingleBewertung b, LageVerbindung l)
		{
			switch(l)
			{
				case LageVerbindung.NONE:
					b.Dichteit = 0;
					break;
				case LageVerbindung.JA:
					b.Dichteit = 10;
					break;
				case LageVerbindung.NEIN:
					b.Dichteit = 0;
					break;
			}
		}
		public static void SetPoints(SingleBewertung b, LageBauteilverbindung l)
		{
			switch(l)
			{
				case LageBauteilverbindung.NONE:
					b.Dichteit = 0;
					break;
				case LageBauteilverbindung.JA:
					b.Dichteit = 10;
					break;
				case LageBauteilverbindung.NEIN:
					b.Dichteit = 0;
					break;
			}
		}
	}
}
