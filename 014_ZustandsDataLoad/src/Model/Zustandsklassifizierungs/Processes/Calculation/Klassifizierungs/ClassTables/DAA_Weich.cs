/*
 * Classifies deformation of flexible material for Ch1 "A" or "B" with an empty Ch2. It uses the
 * overload of addHandler that takes a third list, "B", "C", "D" and "F", whose matching is handled
 * by the base class. On the first call it registers a fixed Standsicherheit class and a percentage
 * scale for Betriebssicherheit. Each call then sets the flags and unit and passes Q1 to the
 * matching handler.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class DAA_Weich : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DAA – Verformung (biegeweiche Werkstoffe)";
        }

        public override Image GetImage() { return Resources.DAA_W; }

        /// <summary>
        /// Set once the two handlers are registered.
        /// </summary>
        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {

            if (!initialized)
            {
                initialized = true;
                // The extra list is the only difference from the other deformation tables' keys,
                // yet GetHandler is still called with only the feature, Ch1 and Ch2.
                addHandler(new String[] { "A", "B" }, new String[] { "" }, new String[] { "B", "C", "D", "F" }, FeatureTested.Standsicherheit,
                    new A1());
                addHandler(new String[] { "A", "B" }, new String[] { "" }, new String[] { "B", "C", "D", "F" }, FeatureTested.Betriebssicherheit,
                    new A2());
            }

            d.Dichtheit = false;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.PERCENT;

            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        private class A1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Standsicherheit here is always class 2, regardless of the percentage.
                return 2;
            }
        };

        private class A2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Even 10-percent bands with upper limits 10, 20, 30 and 40. Example: Q1 = 25
                // fails < 10 and < 20 and passes < 30, giving class 3; 40 or more gives 5.
                if (DoubleComparator.LessThan(x, 10d)) return 1;
                else if (DoubleComparator.LessThan(x, 20d)) return 2;
                else if (DoubleComparator.LessThan(x, 30d)) return 3;
                else if (DoubleComparator.LessThan(x, 40d)) return 4;
                else return 5;

            }
        }
    }
}
