/*
 * Grades the BBB code, attached deposits, for Betriebssicherheit only. The first CalculateClass
 * call registers one classifier for Ch1 values A, B, C and Z with an empty Ch2. Each call then
 * flags only Betriebssicherheit as affected, marks Q1 as percent, and classifies Q1 with the
 * handler found for the requested feature and the damage's Ch1 and Ch2.
 */
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BBB : BaseClassTable
    {
        bool initialized = false;

        #region ICharacterKlassifizierungContent Members

        public override string GetDescription()
        {
            return "BBB – Anhaftende Stoffe";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BBB;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                addHandler(new string[] { "A", "B", "C", "Z" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new A1());
            }

            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.PERCENT;
            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        #endregion
    
        class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // Below 10 percent gives 2, and each further step of 10 adds one class. A Q1 of 25
                // gives 4, and anything from 30 up gives 5.
                if (DoubleComparator.LessThan(x, 10))
                    return 2;
                else
                    if (DoubleComparator.LessThan(x, 20))
                        return 3;
                    else
                        if (DoubleComparator.LessThan(x, 30))
                            return 4;
                        else
                            return 5;
            }
        }

    }
}
