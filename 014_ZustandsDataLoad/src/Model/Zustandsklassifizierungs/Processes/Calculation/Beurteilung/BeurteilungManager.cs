/*
 * Rates a whole sewage object from its already scored damages. ProcessData takes the highest
 * single-damage score as the preliminary object number and sums each score times its length. It
 * adds extra points when damage covers much of the inspected length, then maps the final score to
 * object class 0 to 5.
 */
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Beurteilung
{
	public class BeurteilungManager
	{
		public static void ProcessData(SewageObject obj)
		{
			obj.Beurteilung.VorflaufigeObjektzahl = 0;
			obj.Beurteilung.Schadenslangenzahl = 0;
			obj.Beurteilung.Damages.Clear();
			foreach(IProcessingDamage d in obj.ProcessingDamages)
			{
				CalculatedSingleDamage cd = new CalculatedSingleDamage(d);
				obj.Beurteilung.Damages.Add(cd);
				cd.maxSZe = d.DamageObject.PointsSZe;
				obj.Beurteilung.Schadenslangenzahl += (cd.maxSZe * d.Lenght);
				if (cd.maxSZe > obj.Beurteilung.VorflaufigeObjektzahl) obj.Beurteilung.VorflaufigeObjektzahl = cd.maxSZe;
			}
			// Totals are reset before this check, so an object without damages ends with zero
			// counts and an empty list, and its other results keep their earlier values.
			if (obj.NumberOfProcessingDamages == 0) return;
			obj.Beurteilung.Untersuchungslange = obj.TotalLenght;
			double rel = obj.Beurteilung.VorflaufigeObjektzahl == 0 ? 0 : obj.Beurteilung.Schadenslangenzahl / (obj.Beurteilung.VorflaufigeObjektzahl * obj.Beurteilung.Untersuchungslange);
			obj.Beurteilung.SLZ_OZv_UL = rel;

			// Example: scores 200 over length 3 and 100 over length 5 give 1100; with length 20,
			// rel = 1100 / (200 * 20) = 0.275, extra = 0.275 * 100 - 10 = 17.5, final 217.5, class
			// 3.
			if (rel <= 0.1) obj.Beurteilung.Zusatzpunkte = 0;
			else if (rel <= 0.5) obj.Beurteilung.Zusatzpunkte = rel * 100 - 10;
			else obj.Beurteilung.Zusatzpunkte = 40;

			obj.Beurteilung.endgultige = obj.Beurteilung.VorflaufigeObjektzahl + obj.Beurteilung.Zusatzpunkte;

			double gv = obj.Beurteilung.endgultige;
			// A nonzero score below 10, or a fraction such as 99.5 that falls between the bounds,
			// drops through to the next branch.
			if (gv == 0) obj.Beurteilung.Objektklasse = 0;
			else if (10 <= gv && gv <= 99) obj.Beurteilung.Objektklasse = 1;
			else if (gv <= 199) obj.Beurteilung.Objektklasse = 2;
			else if (gv <= 299) obj.Beurteilung.Objektklasse = 3;
			else if (gv <= 399) obj.Beurteilung.Objektklasse = 4;
			else obj.Beurteilung.Objektklasse = 5;
		}
	}
}
