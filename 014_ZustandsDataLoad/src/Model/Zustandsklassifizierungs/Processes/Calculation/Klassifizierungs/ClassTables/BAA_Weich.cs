/*
 * Classifies a deformation of a flexible pipe from the percentage in Q1. Its key layout and its
 * Damage flags match the rigid-pipe table: Ch1 "A" or "B", empty Ch2, Standsicherheit and
 * Betriebssicherheit only. Its Standsicherheit scale is finer and reaches down to class 1.
 * Handlers are registered lazily on the first CalculateClass call, and each call then sets the
 * flags and unit before looking up the handler for the requested feature.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAA_Weich : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAA – Verformung (biegeweiche Rohre)";
        }

        public override Image GetImage() { return Resources.BAA_W; }

        /// <summary>
        /// Set once the two handlers are added, so later calls skip the registration and reuse
        /// them.
        /// </summary>
        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {

            if (!initialized)
            {
                initialized = true;
                addHandler(new String[] { "A", "B" }, new String[] { "" }, FeatureTested.Standsicherheit,
                    new A1());
                addHandler(new String[] { "A", "B" }, new String[] { "" }, FeatureTested.Betriebssicherheit,
                    new A2());
            }

            d.Dichtheit = false;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;
            // Q1 is read as a percentage here, so the bands below are in percent.
            d.Q1MeasureUnit = MeasureUnit.PERCENT;

            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        private class A1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Standsicherheit bands with upper limits 2, 6, 10 and 15 percent. Example: Q1 = 7
                // fails < 2 and < 6 and passes < 10, giving class 3; 15 or more gives 5.
                if (DoubleComparator.LessThan(x, 2d)) return 1;
                else if (DoubleComparator.LessThan(x, 6d)) return 2;
                else if (DoubleComparator.LessThan(x, 10d)) return 3;
                else if (DoubleComparator.LessThan(x, 15d)) return 4;
                else return 5;

            }
        };

        private class A2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Same Betriebssicherheit bands as the rigid-pipe table: Q1 = 45 passes only < 50,
                // giving class 4.
                if (DoubleComparator.LessThan(x, 10d)) return 1;
                else if (DoubleComparator.LessThan(x, 25d)) return 2;
                else if (DoubleComparator.LessThan(x, 40d)) return 3;
                else if (DoubleComparator.LessThan(x, 50d)) return 4;
                else return 5;

            }
        };
    }
}
