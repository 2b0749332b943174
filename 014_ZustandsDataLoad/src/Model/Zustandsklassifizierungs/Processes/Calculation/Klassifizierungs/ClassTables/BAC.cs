/*
 * Classifies pipe break or collapse. Every handler returns a fixed class, so Q1 is passed along
 * but not used for the result. Handlers are registered on the first call and keyed by Ch1 with an
 * empty Ch2. Ch1 "A" and "B" share Dichtheit and Standsicherheit entries, "A" alone has a
 * Betriebssicherheit entry, and "C" gets class 5 for all three features. Before the lookup, each
 * call marks all three features as relevant, then switches Betriebssicherheit off for "B" and sets
 * the Q1 unit by Ch1.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAC : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAC – Rohrbruch/Einsturz";
        }

        public override Image GetImage() { return Resources.BAC; }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {

            if (!initialized)
            {
                initialized = true;
                // Betriebssicherheit is registered only for "A" and "C", and CalculateClass turns
                // that flag off for "B" to match.
                addHandler(new String[] { "A" }, new String[] { "" }, FeatureTested.Betriebssicherheit,
                    new A1());
                addHandler(new String[] { "A", "B" }, new String[] { "" }, FeatureTested.Dichtheit,
                    new A2());
                addHandler(new String[] { "A", "B" }, new String[] { "" }, FeatureTested.Standsicherheit,
                    new A3());

                // The "C" entries cover all three features, each with its own handler class,
                // although each returns the same value.
                addHandler(new String[] { "C" }, new String[] { "" }, FeatureTested.Dichtheit,
                    new C1());
                addHandler(new String[] { "C" }, new String[] { "" }, FeatureTested.Standsicherheit,
                    new C2());
                addHandler(new String[] { "C" }, new String[] { "" }, FeatureTested.Betriebssicherheit,
                    new C3());

            }

            // Defaults first, then the Ch1 checks below override single fields; swapping that
            // order would lose the overrides.
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;

            if (d.Ch1 == "B") d.Betriebssicherheit = false;

            d.Q1MeasureUnit = MeasureUnit.MILIMETER;
            // "C" carries no measurement, so its Q1 has no unit, while "A" and "B" keep
            // millimetres.
            if (d.Ch1 == "C") d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        // A Betriebssicherheit 3
        private class A1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 3;
            }
        };

        // A-B Dichtheit 4
        private class A2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 4;
            }
        };

        // A-B Sicherheit 3

        private class A3 : IClassifier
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

    }
}
