/*
 * Classifies missing mortar from a millimetre Q1. It uses one classifier per feature, both
 * registered on the first call under an empty Ch1 and Ch2. Only Dichtheit and Standsicherheit are
 * flagged as relevant. Each call sets those flags and the unit, then grades Q1 with the handler
 * for the requested feature.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAE : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAE – Fehlender Mörtel";
        }

        public override Image GetImage() { return Resources.BAE; }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {

            if (!initialized)
            {
                initialized = true;
                addHandler(new String[] { "" }, new String[] { "" }, FeatureTested.Dichtheit,
                    new K1());
                addHandler(new String[] { "" }, new String[] { "" }, FeatureTested.Standsicherheit,
                    new K2());
            }

            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;
            d.Q1MeasureUnit = MeasureUnit.MILIMETER;

            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        private class K1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Two bands only. Below 100 mm gives class 1, and 100 or more jumps straight to 3.
                if (DoubleComparator.LessThan(x, 100d)) return 1;
                else return 3;
            }
        };

        private class K2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Example: Q1 = 50 fails < 10 and passes < 100, giving class 2, while the
                // Dichtheit scale above gives 1 for the same value.
                if (DoubleComparator.LessThan(x, 10d)) return 1;
                else if (DoubleComparator.LessThan(x, 100d)) return 2;
                else return 3;
            }
        };
    }
}
