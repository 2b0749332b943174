/*
 * Classifies a deformation of a rigid pipe from the measured Q1. On the first call it registers
 * two threshold classifiers in the base table, both keyed by Ch1 "A" or "B" with an empty Ch2: one
 * for Standsicherheit and one for Betriebssicherheit. Every call then marks on the Damage which
 * features apply (not Dichtheit) and that Q1 is a percentage. It then passes Q1 to the classifier
 * that GetHandler returns for the requested feature and the damage's Ch1/Ch2.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAA_Steif : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAA – Verformung (biegesteife Rohre)";
        }

        public override Image GetImage() { return Resources.BAA_S; }

        /// <summary>
        /// Instance field, so the handler registration in CalculateClass runs once per object, on
        /// its first call.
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

            // These flags and the unit are written before the lookup on every call, so the Damage
            // is updated even for the feature being asked about.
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
                // Because the checks run in order, each bound is the upper limit of its band, and
                // this table never yields classes 1 or 2. Example: Q1 = 8 fails < 6 and passes <
                // 15, giving class 4; Q1 = 15 or more gives 5.
                if (DoubleComparator.LessThan(x, 6d)) return 3;
                else if (DoubleComparator.LessThan(x, 15d)) return 4;
                else return 5;

            }
        };

        private class A2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Upper limits are 10, 25, 40 and 50. Example: Q1 = 30 fails < 10 and < 25 and
                // passes < 40, giving class 3.
                if (DoubleComparator.LessThan(x, 10d)) return 1;
                else if (DoubleComparator.LessThan(x, 25d)) return 2;
                else if (DoubleComparator.LessThan(x, 40d)) return 3;
                else if (DoubleComparator.LessThan(x, 50d)) return 4;
                else return 5;

            }
        };
    }
}
