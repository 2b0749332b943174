/*
 * Returns class 4 when Dichtheit is tested and 5 for any other feature, so Standsicherheit yields
 * 5; Q1 is not read. Dichtheit and Standsicherheit are marked on d, and Q1 gets no unit.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAP : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAP – Hohlraum sichtbar";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAP;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;

            d.Q1MeasureUnit = MeasureUnit.NONE;

            if (f == FeatureTested.Dichtheit)
                return 4;
            else
                return 5;
        }
    }
}
