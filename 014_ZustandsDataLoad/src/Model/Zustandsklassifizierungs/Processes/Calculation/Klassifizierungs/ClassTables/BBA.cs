/*
 * Grades the BBA code, roots, for the Dichtheit and Betriebssicherheit features. On the first
 * CalculateClass call it registers one classifier per feature for Ch1 values A, B and C with an
 * empty Ch2. Each call then marks which features the damage affects, sets Q1 to percent and lets
 * the matching classifier turn Q1 into a class.
 */
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BBA : BaseClassTable
    {
        bool initialized = false;

        #region ICharacterKlassifizierungContent Members

        public override string GetDescription()
        {
            return "BBA – Wurzeln";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BBA;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                // Set before registering, so the handlers are added only once per instance and
                // later calls reuse them.
                initialized = true;

                addHandler(new string[] { "A", "B", "C" }, new string[] { "" }, FeatureTested.Dichtheit, new A1());
                addHandler(new string[] { "A", "B", "C" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new A2());
            }

            d.Dichtheit = true;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.PERCENT;
            // Dichtheit yields 3 for any Q1, while Betriebssicherheit grades Q1 as a percentage
            // through A2.
            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        #endregion

        class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }

        class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                
                // Each threshold is an exclusive upper bound: a Q1 of 15 gives 3, and exactly 30
                // gives 5.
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
