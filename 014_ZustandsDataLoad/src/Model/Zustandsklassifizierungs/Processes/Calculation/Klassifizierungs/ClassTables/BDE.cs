/*
 * Grades the BDE code, inflow from a connection, for Betriebssicherheit only, without a handler
 * table and without reading Q1.
 */
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BDE : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BDE – Zufluss aus einem Anschluss";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BDE;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.NONE;
            // Only Ch2 decides the class, whichever feature is asked for. Ch2 "A" gives 4, and any
            // other value, null included, gives 3.
            if (d.Ch2 == "A")
                return 4;
            else
                return 3;
        }
    }
}
