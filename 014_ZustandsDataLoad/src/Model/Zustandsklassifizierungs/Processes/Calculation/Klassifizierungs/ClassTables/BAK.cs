/*
 * Classifies damages of this code by Ch1, Ch2 and tested feature, with classifiers registered once
 * per instance on the first call. A switch on Ch1 decides which of the three features apply and
 * which unit Q1 has. All flags start false and the unit starts as NONE, so a Ch1 outside A to N
 * and Z leaves every flag false. Most classifiers return a fixed class; only the
 * Betriebssicherheit classifiers for A and E grade Q1 as a percentage. For D, Ch2 matters: each of
 * A to D has a Betriebssicherheit classifier, but only C also has a Standsicherheit one.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAK : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAK – Feststellung der Innenauskleidung";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAK;
        }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (initialized == false)
            {
                // The flag is set before the registrations so they run once per instance.
                initialized = true;

                addHandler(new string[]{"A"}, new string[]{""}, FeatureTested.Betriebssicherheit, new A1());
                addHandler(new string[] { "B" }, new string[] { "" }, FeatureTested.Dichtheit, new B1());
                addHandler(new string[] { "C" }, new string[] { "" }, FeatureTested.Dichtheit, new C1());
                addHandler(new string[] { "C" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new C2());
                // D's Betriebssicherheit accepts four Ch2 values, while the next registration
                // covers Standsicherheit only for Ch2 "C", mirroring the flag set in the switch.
                addHandler(new string[] { "D" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Betriebssicherheit, new D1());
                addHandler(new string[] { "D" }, new string[] { "C" }, FeatureTested.Standsicherheit, new D2());
                addHandler(new string[] { "E" }, new string[] { "" }, FeatureTested.Standsicherheit, new E1());
                addHandler(new string[] { "E" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new E2());
                addHandler(new string[] { "F" }, new string[] { "" }, FeatureTested.Standsicherheit, new F1());
                addHandler(new string[] { "G" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new G1());
                addHandler(new string[] { "H" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new H1());
                addHandler(new string[] { "I" }, new string[] { "" }, FeatureTested.Dichtheit, new I1());
                addHandler(new string[] { "J" }, new string[] { "" }, FeatureTested.Dichtheit, new J1());
                addHandler(new string[] { "K" }, new string[] { "" }, FeatureTested.Dichtheit, new K1());
                addHandler(new string[] { "L" }, new string[] { "" }, FeatureTested.Dichtheit, new L1());
                addHandler(new string[] { "L" }, new string[] { "" }, FeatureTested.Standsicherheit, new L2());
                addHandler(new string[] { "M" }, new string[] { "" }, FeatureTested.Dichtheit, new M1());
                addHandler(new string[] { "N" }, new string[] { "" }, FeatureTested.Dichtheit, new N1());
                // Z has a classifier for each of the three features, and all of them return 2.
                addHandler(new string[] { "Z" }, new string[] { "" }, FeatureTested.Dichtheit, new Z1());
                addHandler(new string[] { "Z" }, new string[] { "" }, FeatureTested.Standsicherheit, new Z2());
                addHandler(new string[] { "Z" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new Z3());
            }

            // These are reset on every call, so flags from an earlier code on the same Damage do
            // not survive; the switch then turns on only the features registered for that Ch1.
            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = false;

            d.Q1MeasureUnit = MeasureUnit.NONE;

            // Each case's flags match the features registered above for that Ch1, and any case
            // that does not assign a unit keeps NONE.
            switch(d.Ch1)
            {
                case "A":
                    d.Betriebssicherheit = true;
                    // Q1 for A is a percentage, which A1 grades into five bands.
                    d.Q1MeasureUnit = MeasureUnit.PERCENT;
                    break;
                case "B":
                    d.Dichtheit = true;
                    break;
                case "C":
                    d.Dichtheit = true;
                    d.Betriebssicherheit = true;
                    break;
                case "D":
                    d.Betriebssicherheit = true;
                    d.Q1MeasureUnit = MeasureUnit.PERCENT;
                    // Standsicherheit applies to D only when Ch2 is "C", the one Ch2 for which D2
                    // is registered.
                    if (d.Ch2 == "C")
                        d.Standsicherheit = true;
                    break;
                case "E":
                    d.Standsicherheit = true;
                    d.Betriebssicherheit = true;
                    d.Q1MeasureUnit = MeasureUnit.PERCENT;
                    break;
                case "F":
                    d.Standsicherheit = true;
                    d.Q1MeasureUnit = MeasureUnit.MILIMETER;
                    break;
                case "G":
                    d.Betriebssicherheit = true;
                    break;
                case "H":
                    d.Betriebssicherheit = true;
                    break;
                case "I":
                    d.Dichtheit = true;
                    d.Q1MeasureUnit = MeasureUnit.MILIMETER;
                    break;
                case "J":
                    d.Dichtheit = true;
                    d.Q1MeasureUnit = MeasureUnit.MILIMETER;
                    break;
                case "K":
                    d.Dichtheit = true;
                    break;
                case "L":
                    d.Dichtheit = true;
                    d.Standsicherheit = true;
                    break;
                case "M":
                    d.Dichtheit = true;
                    break;
                case "N":
                    d.Dichtheit = true;
                    break;
                case "Z":
                    d.Dichtheit = true;
                    d.Standsicherheit = true;
                    d.Betriebssicherheit = true;
                    break;
            }

            // The raw Ch1 and Ch2 are used; for every code except D, the registrations list only
            // an empty Ch2.
            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        /// <summary>
        /// Percent bands for A's Betriebssicherheit: below 5 gives 1, then the limits are 20, 35
        /// and 50; 40 percent gives class 4.
        /// </summary>
        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 5))
                    return 1;
                else if (DoubleComparator.LessThan(x, 20))
                    return 2;
                else if (DoubleComparator.LessThan(x, 35))
                    return 3;
                else if (DoubleComparator.LessThan(x, 50))
                    return 4;
                else
                    return 5;
            }
        }

        /// <summary>
        /// B affects only Dichtheit, which is fixed at class 1.
        /// </summary>
        private class B1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }
        }

        /// <summary>
        /// C scores 3 for both Dichtheit and Betriebssicherheit, through the separate classifiers
        /// C1 and C2.
        /// </summary>
        private class C1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }
        
        private class C2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }

        /// <summary>
        /// Betriebssicherheit for D is class 2, whichever of A to D Ch2 is.
        /// </summary>
        private class D1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }

        
        /// <summary>
        /// Standsicherheit for D with Ch2 "C" is fixed at class 3.
        /// </summary>
        private class D2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }

        private class E1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }

        /// <summary>
        /// Uses the same five percent bands as A1, here for E's Betriebssicherheit, while E1 fixes
        /// E's Standsicherheit at 2. For example, 3 percent gives class 1.
        /// </summary>
        private class E2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 5))
                    return 1;
                else if (DoubleComparator.LessThan(x, 20))
                    return 2;
                else if (DoubleComparator.LessThan(x, 35))
                    return 3;
                else if (DoubleComparator.LessThan(x, 50))
                    return 4;
                else
                    return 5;
            }
        }
        
        /// <summary>
        /// F's Standsicherheit is fixed at 2, even though Q1 is recorded in millimetres.
        /// </summary>
        private class F1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }
        
        /// <summary>
        /// G and H each affect only Betriebssicherheit, which is fixed at 1.
        /// </summary>
        private class G1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }
        }
        
        private class H1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }
        }
        
        private class I1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }
        
        private class J1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // J's Dichtheit is fixed at 4, the highest fixed class in this table.
                return 4;
            }
        }
        
        private class K1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }

        /// <summary>
        /// L gets class 2 for Dichtheit and, through L2, for Standsicherheit.
        /// </summary>
        private class L1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }

        private class L2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }
        
        private class M1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }
        
        private class N1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }

        /// <summary>
        /// Z1, Z2 and Z3 serve Dichtheit, Standsicherheit and Betriebssicherheit in that order.
        /// </summary>
        private class Z1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }

        private class Z2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }

        private class Z3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }
    }
}
