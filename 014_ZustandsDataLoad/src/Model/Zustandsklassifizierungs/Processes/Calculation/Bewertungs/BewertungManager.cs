/*
 * Turns a damage's per-feature classes into scores. Class 1 to 5 becomes 10 to 400 base points per
 * feature, and pipe or shaft criteria add fixed offsets from BewertungPointsTable. Each feature
 * sum is raised to at least 10 and mapped back to a class. The highest score among the features
 * the damage is flagged for becomes its PointsSZe and KlassSKe. The Klassifizierung classes and
 * the Dichtheit, Standsicherheit and Betriebssicherheit flags must already be set, and the pipe
 * and shaft paths write into the damage's Bewertung cast to BewertungPipe or BewertungSchacht.
 */
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs.BewertungDatas;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Bewertungs
{
	public class BewertungManager
	{
		public static void CalculateBewertungs(Damage d)
		{
			// Base points must be in SchadenszahlSZv first because the pipe and shaft sums read
			// them; a damage that is neither a pipe nor a shaft gets only these base points.
			assignPointsBasedOnClass(d);
			if (d is DamagePipe) bewertungsPipe((DamagePipe)d);
			if (d is DamageShaft) bewertungsShaft((DamageShaft)d);
		}
		private static void assignPointsBasedOnClass(Damage d)
		{
			d.Bewertung.SchadenszahlSZv.Dichteit = pointsFromClass(d.Klassifizierung.Dichteit);
			d.Bewertung.SchadenszahlSZv.Standsicherheit = pointsFromClass(d.Klassifizierung.Standsicherheit);
			d.Bewertung.SchadenszahlSZv.Betriebssicherheit = pointsFromClass(d.Klassifizierung.Betriebssicherheit);
		}
		/// <summary>
		/// Maps class 1 to 10, 2 to 100, 3 to 200, 4 to 300 and 5 to 400; any other class, such as
		/// 0 or a negative class-table result, yields 0 points.
		/// </summary>
		private static int pointsFromClass(int calculatedClass)
		{
			int points = 0;
			switch (calculatedClass)
			{
				case 1: points = 10; break;
				case 2: points = 100; break;
				case 3: points = 200; break;
				case 4: points = 300; break;
				case 5: points = 400; break;
			}
			return points;
		}
		/// <summary>
		/// Bands the point scale back into classes: below 100 is class 1, then one class per 100
		/// points, and 400 or more is class 5, so 10 gives 1, 135 gives 2 and 0 or a negative score
		/// gives 1.
		/// </summary>
		private static int classFromPoints(int points)
		{
			if (points < 100) return 1;
			else if (points < 200) return 2;
			else if (points < 300) return 3;
			else if (points < 400) return 4;
			else return 5;
		}
		private static void bewertungsPipe(DamagePipe p)
		{
			BewertungDataPipe xdata = GetPipeData(p);
			// pipe is the same object as p.Bewertung, so the Kriterium values read below and the
			// points written into it share one instance; a Bewertung of another type throws
			// InvalidCastException here.
			BewertungPipe pipe = (BewertungPipe)p.Bewertung;

			// Set Points
			BewertungPointsTable.SetPoints(pipe.Entwasserungssystem, p.Bewertung.EntwasserungssystemKriterium);
			BewertungPointsTable.SetPoints(pipe.Abwasserart, p.Bewertung.AbwasserartKriterium);
			BewertungPointsTable.SetPoints(pipe.Wasserschutzzone, p.Bewertung.WasserschutzzoneKriterium);
			BewertungPointsTable.SetPoints(pipe.Grundwasserabstand, p.Bewertung.GrundwasserabstandKriterium);
			BewertungPointsTable.SetPoints(pipe.Bodenart, p.Bewertung.BodenartKriterium);
			BewertungPointsTable.SetPoints(pipe.LageUmfang, xdata.LageUmfang);
			BewertungPointsTable.SetPoints(pipe.LageVerbindung, xdata.LageVerbindung);
			pipe.LageUmfangKriterium = xdata.LageUmfang;
			pipe.LageVerbindungKriterium = xdata.LageVerbindung;

			// calculate
			pipe.EinzelschadenszahlSZe.Dichteit = pipe.SchadenszahlSZv.Dichteit
						+ pipe.Entwasserungssystem.Dichteit
						+ pipe.Abwasserart.Dichteit
						+ pipe.Wasserschutzzone.Dichteit
						+ pipe.Grundwasserabstand.Dichteit
						+ pipe.Bodenart.Dichteit
						+ pipe.LageUmfang.Dichteit
						+ pipe.LageVerbindung.Dichteit;
			// Example: base 100, REGENWASSER -30, MITTEL soil 30, LageUmfang _03 10 and connection
			// JA 10 sum to 120, class 2; base 10 with FLIESSGEWASSER -50 gives -40 and is raised
			// to 10.
			if (pipe.EinzelschadenszahlSZe.Dichteit < 10)
				pipe.EinzelschadenszahlSZe.Dichteit = 10;
			pipe.EinzelschadensklasseSKe.Dichteit = classFromPoints(pipe.EinzelschadenszahlSZe.Dichteit);

			// Standsicherheit counts only groundwater, soil and circumference position, and
			// Betriebssicherheit below only drainage system and circumference position.
			pipe.EinzelschadenszahlSZe.Standsicherheit = pipe.SchadenszahlSZv.Standsicherheit
						+ pipe.Grundwasserabstand.Standsicherheit
						+ pipe.Bodenart.Standsicherheit
						+ pipe.LageUmfang.Standsicherheit;
			if (pipe.EinzelschadenszahlSZe.Standsicherheit < 10)
				pipe.EinzelschadenszahlSZe.Standsicherheit = 10;
			pipe.EinzelschadensklasseSKe.Standsicherheit = classFromPoints(pipe.EinzelschadenszahlSZe.Standsicherheit);

			pipe.EinzelschadenszahlSZe.Betriebssicherheit = pipe.SchadenszahlSZv.Betriebssicherheit
						+ pipe.Entwasserungssystem.Betriebssicherheit
						+ pipe.LageUmfang.Betriebssicherheit;
			if (pipe.EinzelschadenszahlSZe.Betriebssicherheit < 10)
				pipe.EinzelschadenszahlSZe.Betriebssicherheit = 10;
			pipe.EinzelschadensklasseSKe.Betriebssicherheit = classFromPoints(pipe.EinzelschadenszahlSZe.Betriebssicherheit);


			// A feature the class table did not flag scores 0 here, so it wins the maximum only
			// when all three are 0.
			int d = p.Dichtheit ? pipe.EinzelschadenszahlSZe.Dichteit : 0;
			int st = p.Standsicherheit ? pipe.EinzelschadenszahlSZe.Standsicherheit : 0;
			int b = p.Betriebssicherheit ? pipe.EinzelschadenszahlSZe.Betriebssicherheit : 0;
			int maxPoints = d > st ? d : st;
			if (b > maxPoints) maxPoints = b;
			p.PointsSZe = maxPoints;
			p.KlassSKe = classFromPoints(maxPoints);
			// Ties go to Dichtheit, then Standsicherheit; with no feature flagged all three are 0,
			// so PointsSZe is 0, KlassSKe is 1 and MaxPointsType is Dichtheit.
			if (d == maxPoints) p.MaxPointsType = FeatureTested.Dichtheit;
			else if (st == maxPoints) p.MaxPointsType = FeatureTested.Standsicherheit;
			else if (b == maxPoints) p.MaxPointsType = FeatureTested.Betriebssicherheit;
		}
		/// <summary>
		/// Same scheme as the pipe path, but with a single component-connection criterion in place
		/// of circumference and pipe connection, so Standsicherheit sums only groundwater and soil
		/// and Betriebssicherheit only the drainage system.
		/// </summary>
		private static void bewertungsShaft(DamageShaft s)
		{
			BewertungDataSchacht xdata = GetSchachtData(s);
			BewertungSchacht shaft = (BewertungSchacht)s.Bewertung;

			BewertungPointsTable.SetPoints(shaft.Entwasserungssystem, s.Bewertung.EntwasserungssystemKriterium);
			BewertungPointsTable.SetPoints(shaft.Abwasserart, s.Bewertung.AbwasserartKriterium);
			BewertungPointsTable.SetPoints(shaft.Wasserschutzzone, s.Bewertung.WasserschutzzoneKriterium);
			BewertungPointsTable.SetPoints(shaft.Grundwasserabstand, s.Bewertung.GrundwasserabstandKriterium);
			BewertungPointsTable.SetPoints(shaft.Bodenart, s.Bewertung.BodenartKriterium);
			BewertungPointsTable.SetPoints(shaft.LageBauteilverbindung, xdata.LageBauteilverbindung);
			shaft.LageBauteilverbindungKriterium = xdata.LageBauteilverbindung;

			// calculate
			shaft.EinzelschadenszahlSZe.Dichteit = shaft.SchadenszahlSZv.Dichteit
						+ shaft.Entwasserungssystem.Dichteit
						+ shaft.Abwasserart.Dichteit
						+ shaft.Wasserschutzzone.Dichteit
						+ shaft.Grundwasserabstand.Dichteit
						+ shaft.Bodenart.Dichteit
						+ shaft.LageBauteilverbindung.Dichteit;
			if (shaft.EinzelschadenszahlSZe.Dichteit < 10)
				shaft.EinzelschadenszahlSZe.Dichteit = 10;
			shaft.EinzelschadensklasseSKe.Dichteit = classFromPoints(shaft.EinzelschadenszahlSZe.Dichteit);

			shaft.EinzelschadenszahlSZe.Standsicherheit = shaft.SchadenszahlSZv.Standsicherheit
						+ shaft.Grundwasserabstand.Standsicherheit
						+ shaft.Bodenart.Standsicherheit;
			if (shaft.EinzelschadenszahlSZe.Standsicherheit < 10)
				shaft.EinzelschadenszahlSZe.Standsicherheit = 10;
			shaft.EinzelschadensklasseSKe.Standsicherheit = classFromPoints(shaft.EinzelschadenszahlSZe.Standsicherheit);

			shaft.EinzelschadenszahlSZe.Betriebssicherheit = shaft.SchadenszahlSZv.Betriebssicherheit
						+ shaft.Entwasserungssystem.Betriebssicherheit;

			if (shaft.EinzelschadenszahlSZe.Betriebssicherheit < 10)
				shaft.EinzelschadenszahlSZe.Betriebssicherheit = 10;
			shaft.EinzelschadensklasseSKe.Betriebssicherheit = classFromPoints(shaft.EinzelschadenszahlSZe.Betriebssicherheit);



			int d = s.Dichtheit ? shaft.EinzelschadenszahlSZe.Dichteit : 0;
			int st = s.Standsicherheit ? shaft.EinzelschadenszahlSZe.Standsicherheit : 0;
			int b = s.Betriebssicherheit ? shaft.EinzelschadenszahlSZe.Betriebssicherheit : 0;
			int maxPoints = d > st ? d : st;
			if (b > maxPoints) maxPoints = b;
			s.PointsSZe = maxPoints;
			s.KlassSKe = classFromPoints(maxPoints);
			if (d == maxPoints) s.MaxPointsType = FeatureTested.Dichtheit;
			else if (st == maxPoints) s.MaxPointsType = FeatureTested.Standsicherheit;
			else if (b == maxPoints) s.MaxPointsType = FeatureTested.Betriebssicherheit;
		}

		private static BewertungDataPipe GetPipeData(DamagePipe d)
		{
			BewertungDataPipe res = new BewertungDataPipe();
			// The circumference criterion comes from the start and end positions; the RZustand
			// connection flag selects JA or NEIN, never NONE.
			res.LageUmfang = GetLageUmfang(d.PositionVon, d.PositionBis, d.PositionBisSet);
			res.LageVerbindung = d.RZustand.Verbindung ? LageVerbindung.JA : LageVerbindung.NEIN;
			return res;
		}

		/// <summary>
		/// Classifies the damaged arc on a 1 to 12 position ring relative to positions 3 and 9. An
		/// arc touching or crossing either gives BORDER, one within 4 to 8 gives _03, one within 10
		/// to 2 gives _09, and equal start and end gives GESAMTER.
		/// </summary>
		public static LageUmfang GetLageUmfang(int positionVon, int positionBis, bool positionBisUsed)
		{
			if (!positionBisUsed)
			{
				if (positionVon == 3 || positionVon == 9) return LageUmfang.BORDER;
				else return 3 < positionVon && positionVon < 9 ? LageUmfang._03 : LageUmfang._09;
			}
			else
			{
				// Checked before the 3/9 test, so 3 to 3 gives GESAMTER rather than BORDER.
				if (positionVon == positionBis) return LageUmfang.GESAMTER;
				else if (positionVon == 3 || positionBis == 3 || positionVon == 9 || positionBis == 9) return LageUmfang.BORDER;
				else
				{ // von 3 bis 9 or von 9 bis 3
					// Walks upward from the start, wrapping 12 to 1: 10 to 2 visits 10, 11, 12, 1,
					// 2 without meeting 3 or 9 and gives _09, while 8 to 4 reaches 9 and gives
					// BORDER; for positions 1 to 12 it stops within 12 steps.
					int v = positionVon;
					while (true)
					{
						if (v == 3 || v == 9)
						{
							return LageUmfang.BORDER;
						}
						if (v == positionBis)
						{
							if (3 < v && v < 9) return LageUmfang._03;
							else return LageUmfang._09;
						}
						v++;
						if (v == 13) v = 1;
					}
				}
			}
		}

		private static BewertungDataSchacht GetSchachtData(DamageShaft d)
		{
			BewertungDataSchacht res = new BewertungDataSchacht();
			// Shaft damages take the connection flag from KZustand, giving JA or NEIN.
			res.LageBauteilverbindung = d.KZustand.Verbindung ? LageBauteilverbindung.JA : LageBauteilverbindung.NEIN;
			return res;
		}
	}
}
