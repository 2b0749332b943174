/*
 * Classifies a protruding connection from Q1 as a percentage. A single Betriebssicherheit
 * classifier is registered on the first call, under an empty Ch1 and Ch2. Dichtheit and
 * Standsicherheit are marked as not relevant.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAG : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAG – Einragender Anschluss";
        }

        public override Image GetImage() { return Resources.BAG; }

        /// <summary>
        /// Ensures the one handler is added only on the first call.
        /// </summary>
        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {

            if (!initialized)
            {
                initialized = true;
                addHandler(new String[] { "" }, new String[] { "" }, FeatureTested.Betriebssicherheit,
                    new A());
            }

            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.PERCENT;

            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        private class A : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Upper limits are 15, 40, 60 and 75 percent. Example: Q1 = 50 fails < 15 and < 40
                // and passes < 60, giving class 3; 75 or more gives 5.
                if (DoubleComparator.LessThan(x, 15d)) return 1;
                else if (DoubleComparator.LessThan(x, 40d)) return 2;
                else if (DoubleComparator.LessThan(x, 60d)) return 3;
                else if (DoubleComparator.LessThan(x, 75d)) return 4;
                else return 5;
            }
        };
    }
}
