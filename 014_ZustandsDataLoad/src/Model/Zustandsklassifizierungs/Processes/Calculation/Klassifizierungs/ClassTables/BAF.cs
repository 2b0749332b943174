/*
 * Classifies surface damage entirely by Ch1, with each handler returning a fixed class, so Q1
 * plays no part. The table is registered on the first call. Most Ch1 values from "A" to "J" get a
 * Standsicherheit and a Betriebssicherheit handler. "I" and "Z" also get Dichtheit, and "K" gets
 * Betriebssicherheit only. Each call first sets the feature flags to match those registrations,
 * then looks up the handler for the requested feature. The accepted Ch2 values differ: most
 * entries take A to E and Z, "B" takes only A, E and Z, and "J" takes B to E and Z.
 */
using System;
using System.Drawing;
using ZustandsDataLoad.Properties;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAF : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAF – Oberflächenschaden";
        }

        public override Image GetImage() { return Resources.BAF; }

        /// <summary>
        /// Instance field guarding the one-time registration of all handlers below.
        /// </summary>
        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {

            if (!initialized)
            {
                initialized = true;

                // Standsicherheit classes by Ch1 are A 1, B 2, C 2, D 3, E 4, F 2, G 3, H 4, I 4,
                // J 1 and Z 1. Betriebssicherheit is 1 for every Ch1 except "K", which gets 2.
                addHandler(new String[] { "A" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new A1());
                addHandler(new String[] { "A" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new A2());

                // "B" accepts only Ch2 "A", "E" or "Z"; with B, C or D as Ch2 these entries do not
                // match.
                addHandler(new String[] { "B" }, new String[] { "A", "E", "Z" }, FeatureTested.Standsicherheit,
                    new B1());
                addHandler(new String[] { "B" }, new String[] { "A", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new B2());

                addHandler(new String[] { "C" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new C1());
                addHandler(new String[] { "C" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new C2());

                addHandler(new String[] { "D" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new D1());
                addHandler(new String[] { "D" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new D2());

                addHandler(new String[] { "E" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new E1());
                addHandler(new String[] { "E" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new E2());

                addHandler(new String[] { "F" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new F1());
                addHandler(new String[] { "F" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new F2());

                addHandler(new String[] { "G" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new G1());
                addHandler(new String[] { "G" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new G2());

                addHandler(new String[] { "H" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new H1());
                addHandler(new String[] { "H" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new H2());

                // "I" is one of two Ch1 values with a Dichtheit handler, and it returns the
                // highest class, 5.
                addHandler(new String[] { "I" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Dichtheit,
                    new I1());
                addHandler(new String[] { "I" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new I2());
                addHandler(new String[] { "I" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new I3());

                // "J" leaves Ch2 "A" out of its key list, unlike most other Ch1 values.
                addHandler(new String[] { "J" }, new String[] { "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new J1());
                addHandler(new String[] { "J" }, new String[] { "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new J2());

                // "K" is registered for Betriebssicherheit only, which is why CalculateClass
                // clears its Standsicherheit flag.
                addHandler(new String[] { "K" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new K1());

                // "Z" covers all three features, each with class 1.
                addHandler(new String[] { "Z" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Dichtheit,
                    new Z1());
                addHandler(new String[] { "Z" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Standsicherheit,
                    new Z2());
                addHandler(new String[] { "Z" }, new String[] { "A", "B", "C", "D", "E", "Z" }, FeatureTested.Betriebssicherheit,
                    new Z3());
            }

            // The defaults assume Standsicherheit and Betriebssicherheit but not Dichtheit. The
            // checks below adjust them per Ch1 so the flags agree with the registered handlers.
            d.Dichtheit = false;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;

            // Dichtheit is switched on only for the two Ch1 values that have a Dichtheit handler.
            if (d.Ch1 == "I" || d.Ch1 == "Z") d.Dichtheit = true;
            else if (d.Ch1 == "K") d.Standsicherheit = false;

            // No handler reads Q1, so it is marked as having no unit.
            d.Q1MeasureUnit = MeasureUnit.NONE;
            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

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

        private class B1 : IClassifier
        {

            /// <summary>
            /// Ch1 "B" rates Standsicherheit one class above "A".
            /// </summary>
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        };

        private class B2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class C1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 2;
            }
        };

        private class C2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class D1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 3;
            }
        };

        private class D2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class E1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // "E" has the highest fixed Standsicherheit class here, shared only with "H" and
                // "I".
                return 4;
            }
        };

        private class E2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class F1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 2;
            }
        };

        private class F2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class G1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 3;
            }
        };

        private class G2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class H1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 4;
            }
        };

        private class H2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class I1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                // Dichtheit for "I" is 5, against 1 for "Z".
                return 5;
            }
        };

        private class I2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 4;
            }
        };

        private class I3 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class J1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class J2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class K1 : IClassifier
        {

            /// <summary>
            /// The only Betriebssicherheit result above 1 in this table.
            /// </summary>
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        };

        private class Z1 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class Z2 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };

        private class Z3 : IClassifier
        {

            public int CalculateTheClass(double x)
            {
                return 1;
            }
        };
    }
}
