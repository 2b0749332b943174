/*
 * Classifies crack damage. The handler is chosen by Ch1, Ch2 and the feature, and most handlers
 * return a fixed class. Only Standsicherheit for Ch1 "B" or "C" with Ch2 other than "B" grades Q1
 * in millimetres. Handlers are registered on the first call. Each call then marks Dichtheit and
 * Standsicherheit as relevant and Betriebssicherheit as not, matching the absence of any
 * Betriebssicherheit handler.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAB : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAB – Rissbildung";
        }

        public override Image GetImage() { return Resources.BAB; }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {

            if (!initialized)
            {
                initialized = true;
                // Ch1 "A" gets fixed class 1 for both features, whatever Ch2 is among A to E.
                addHandler(new String[] { "A" }, new String[] { "A", "B", "C", "D", "E" }, FeatureTested.Dichtheit,
                    new A1());
                addHandler(new String[] { "A" }, new String[] { "A", "B", "C", "D", "E" }, FeatureTested.Standsicherheit,
                    new A2());

                addHandler(new String[] { "B" }, new String[] { "A", "B", "C", "D", "E" }, FeatureTested.Dichtheit,
                    new B1());
                // Ch1 "B" and "C" share their Standsicherheit handlers, split on Ch2. "B" goes to
                // B3 with a fixed class 1, and A, C, D or E go to the width scale in B2.
                addHandler(new String[] { "B", "C" }, new String[] { "A", "C", "D", "E" }, FeatureTested.Standsicherheit,
                    new B2());
                addHandler(new String[] { "B", "C" }, new String[] { "B" }, FeatureTested.Standsicherheit,
                    new B3());

                // Ch1 "C" has only a Dichtheit entry here; its Standsicherheit comes from the
                // shared B/C entries above.
                addHandler(new String[] { "C" }, new String[] { "A", "B", "C", "D", "E" }, FeatureTested.Dichtheit,
                    new C3());

            }

            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;
            d.Q1MeasureUnit = MeasureUnit.MILIMETER;

            // Ch1 "A" is classified without a measurement, so Q1 is marked as having no unit;
            // every other Ch1 keeps millimetres.
            if (d.Ch1 == "A") d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        // A A-BCDE 1
        private class A1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class A2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        // B A-BCDE 3
        private class B1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 3;
            }
        };

        // B A-C-D-E 2,3,4,5
        private class B2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Upper limits are 2, 5 and 10 mm, and the lowest class is 2. Example: Q1 = 3
                // fails < 2 and passes < 5, giving class 3.
                if (DoubleComparator.LessThan(x, 2d)) return 2;
                else if (DoubleComparator.LessThan(x, 5d)) return 3;
                else if (DoubleComparator.LessThan(x, 10d)) return 4;
                else return 5;

            }
        };

        // B B 1
        private class B3 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };


        // C A-BCDE 4
        private class C3 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 4;
            }
        };
    }
}
