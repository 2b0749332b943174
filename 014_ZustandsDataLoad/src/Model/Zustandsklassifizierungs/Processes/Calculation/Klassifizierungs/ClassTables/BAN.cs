/*
 * Assigns every damage of this code class 3, whatever the tested feature, without any handler
 * lookup. It marks Dichtheit and Standsicherheit on d and gives Q1 no unit.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAN : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAN – Poröses Rohr";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAN;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;

            d.Q1MeasureUnit = MeasureUnit.NONE;

            return 3;
        }
    }
}
