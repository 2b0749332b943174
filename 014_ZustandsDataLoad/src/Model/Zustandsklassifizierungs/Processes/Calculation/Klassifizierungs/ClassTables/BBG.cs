/*
 * Grades the BBG code, exfiltration, without a handler table. Dichtheit and Standsicherheit are
 * flagged as affected, and Q1 has no unit and is not read.
 */
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BBG : BaseClassTable
    {
        #region ICharacterKlassifizierungContent Members

        public override string GetDescription()
        {
            return "BBG – Exfiltration";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BBG;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;
            d.Q1MeasureUnit = MeasureUnit.NONE;
            // Dichtheit returns 4, and every other feature, Betriebssicherheit included, returns
            // 2.
            if (f == FeatureTested.Dichtheit)
                return 4;
            else 
                return 2;
        }

        #endregion
    }
}
