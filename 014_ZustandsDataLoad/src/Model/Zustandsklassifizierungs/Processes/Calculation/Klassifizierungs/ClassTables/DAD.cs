/*
 * Classifies a Damage for the table described as DAD, with fixed classes chosen by code
 * combination. Every classifier returns a constant, so Q1 never changes the result, and its unit
 * is set to NONE. The first CalculateClass call registers fifteen entries grouped by first code A,
 * B or C, each keyed by three code arrays and a FeatureTested value. Every call then sets all
 * three feature flags and returns the class of the entry GetHandler picks for f and the Ch1/Ch2
 * pair.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    /// <summary>
    /// Defektes Mauerwerk
    /// </summary>
    public class DAD : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DAD – Defektes Mauerwerk";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DAD;
        }

        /// <summary>
        /// Guards the one-time registration below. It is set before the first addHandler call.
        /// </summary>
        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                addHandler(new string[] { "A" }, new string[] {"" }, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAD.A1());

                addHandler(new string[] { "A" }, new string[] { ""}, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAD.A2());

                addHandler(new string[] { "A" }, new string[] { ""}, new string[] { "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAD.A3());

                addHandler(new string[] { "A" }, new string[] { ""}, new string[] { "C", "D", "F" },
                    FeatureTested.Betriebssicherheit, new DAD.A4());

                addHandler(new string[] { "A" }, new string[] { ""}, new string[] { "H", "I", "J" },
                    FeatureTested.Betriebssicherheit, new DAD.A5());


                // First code B is keyed by the second code. Second code A gives Dichtheit 2 or 3,
                // and second code B gives 3 or 4, with the I/J group one higher in each case.
                addHandler(new string[] { "B" }, new string[]{"A"} , new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAD.B1());

                addHandler(new string[] { "B" }, new string[] { "A" }, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAD.B2());

                // Standsicherheit for B is registered with second code A only.
                addHandler(new string[] { "B" }, new string[] { "A" }, new string[] { "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAD.B3());

                addHandler(new string[] { "B" }, new string[] { "A", "B" }, new string[] { "H", "I", "J" },
                    FeatureTested.Betriebssicherheit, new DAD.B4());

                addHandler(new string[] { "B" }, new string[] {"B"}, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAD.B5());

                addHandler(new string[] { "B" }, new string[] {"B"}, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAD.B6());


                // C alleine
                addHandler(new string[] { "C" }, new string[] {""}, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAD.C1());

                addHandler(new string[] { "C" }, new string[] {""}, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAD.C2());

                // For C, Standsicherheit and Betriebssicherheit are both 5. The Betriebssicherheit
                // entry spans both third-code groups that A splits.
                addHandler(new string[] { "C" }, new string[] {""}, new string[] { "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAD.C3());

                addHandler(new string[] { "C" }, new string[] {""}, new string[] { "C", "D", "F", "H", "I", "J" },
                    FeatureTested.Betriebssicherheit, new DAD.C4());
            }

            // These flags are written on every call regardless of f. Each of the three features
            // has entries registered above.
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;

            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }

        private class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class A3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class A4 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }

        private class A5 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class B1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }

        private class B2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class B3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class B4 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class B5 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class B6 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }


        }

        private class C1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }


        }

        private class C2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }


        }

        private class C3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }


        }

        private class C4 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }


        }
    }
}
