/*
 * Classifies defective masonry by Ch1 alone, except for "B", which also needs Ch2 "A" or "B".
 * Every handler returns a fixed class, so Q1 never changes the result. Ch1 "A", "C" and "D" have
 * handlers for all three features, while "B" has only Dichtheit and Standsicherheit. Handlers are
 * added once, on the first call. Each call then sets the relevant-feature flags and the Q1 unit on
 * the Damage before fetching the handler that matches the feature and codes.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAD : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAD – Defektes Mauerwerk";
        }

        public override Image GetImage() { return Resources.BAD; }

        /// <summary>
        /// Guards the one-time registration of the eleven handlers below.
        /// </summary>
        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {

            if (!initialized)
            {
                initialized = true;
                addHandler(new String[] { "A" }, new String[] { "" }, FeatureTested.Dichtheit,
                    new A1());
                addHandler(new String[] { "A" }, new String[] { "" }, FeatureTested.Standsicherheit,
                    new A2());
                addHandler(new String[] { "A" }, new String[] { "" }, FeatureTested.Betriebssicherheit,
                    new A3());

                // Unlike the other Ch1 values, "B" is keyed with Ch2 "A" or "B", so a "B" damage
                // with an empty Ch2 does not match these entries.
                addHandler(new String[] { "B" }, new String[] { "A", "B" }, FeatureTested.Dichtheit,
                    new B1());
                addHandler(new String[] { "B" }, new String[] { "A", "B" }, FeatureTested.Standsicherheit,
                    new B2());

                // Ch1 "C" and "D" map every feature to class 5.
                addHandler(new String[] { "C" }, new String[] { "" }, FeatureTested.Dichtheit,
                    new C1());
                addHandler(new String[] { "C" }, new String[] { "" }, FeatureTested.Standsicherheit,
                    new C2());
                addHandler(new String[] { "C" }, new String[] { "" }, FeatureTested.Betriebssicherheit,
                    new C3());

                addHandler(new String[] { "D" }, new String[] { "" }, FeatureTested.Dichtheit,
                    new D1());
                addHandler(new String[] { "D" }, new String[] { "" }, FeatureTested.Standsicherheit,
                    new D2());
                addHandler(new String[] { "D" }, new String[] { "" }, FeatureTested.Betriebssicherheit,
                    new D3());

            }

            // All three flags start true, and the following Ch1 check narrows them; the order
            // matters because the check only switches a flag off.
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;

            // "B" has no Betriebssicherheit handler, so the flag is cleared to match.
            if (d.Ch1 == "B") d.Betriebssicherheit = false;

            // Only "C" is recorded with a millimetre Q1; all other Ch1 values carry no unit.
            d.Q1MeasureUnit = MeasureUnit.NONE;
            if (d.Ch1 == "C") d.Q1MeasureUnit = MeasureUnit.MILIMETER;

            // Q1 is handed on, but every classifier in this table ignores it.
            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        // A Dichtheit 3
        private class A1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 3;
            }
        };

        // A Sicherheit 3
        private class A2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 3;
            }
        };

        // A Betriebssicherheit 2
        private class A3 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 2;
            }
        };

        // B A-B Dichtheit 3
        private class B1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        };

        // B A-B Sicherheit 3

        private class B2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        };

        // C Dichtheit 5

        private class C1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }
        };

        // C Sicherheit 5

        private class C2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }
        };

        // C Betriebssicherheit 5

        private class C3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }
        };

        // D Dichtheit 5

        private class D1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }
        };

        // D Sicherheit 5
        private class D2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }
        };

        // D Betriebssicherheit 5

        private class D3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }
        };
    }
}
