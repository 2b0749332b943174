/*
 * Gives every damage of this code class 4, regardless of the tested feature or Q1, after marking
 * Dichtheit and Standsicherheit as affected and setting Q1's unit to NONE.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAO : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAO – Boden sichtbar";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAO;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;

            d.Q1MeasureUnit = MeasureUnit.NONE;

            return 4;
        }
    }
}
