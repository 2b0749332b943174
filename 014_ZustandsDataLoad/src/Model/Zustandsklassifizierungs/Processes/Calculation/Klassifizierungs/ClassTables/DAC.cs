/*
 * Classifies a Damage for the table described as DAC, with classes fixed by the codes alone. Each
 * classifier returns a constant and ignores Q1, and the unit is set to NONE. The first
 * CalculateClass call registers eight entries. Every call then sets all three feature flags on the
 * Damage and returns the class from the classifier GetHandler selects for f and the Ch1/Ch2 pair.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class DAC : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DAC – Bruch/ Einsturz";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DAC;
        }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                // Only first code A has a Betriebssicherheit entry, with class 2. First code B is
                // not listed in any Betriebssicherheit entry.
                addHandler(new string[] { "A" }, new string[] { "" }, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Betriebssicherheit, new DAC.A1());

                addHandler(new string[] { "A", "B" }, new string[] { "" }, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAC.A2());

                addHandler(new string[] { "A", "B" }, new string[] { "" }, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAC.A3());

                addHandler(new string[] { "A", "B" }, new string[] { "" }, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAC.A4());


                // Code C scores higher than A or B on every feature. Dichtheit is 4 or 5 depending
                // on the third array, and both Standsicherheit and Betriebssicherheit are 5.
                addHandler(new string[] { "C" }, new string[] { "" }, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAC.C1());

                addHandler(new string[] { "C" }, new string[] { "" }, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAC.C2());

                addHandler(new string[] { "C" }, new string[] { "" }, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAC.C3());

                addHandler(new string[] { "C" }, new string[] { "" }, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Betriebssicherheit, new DAC.C4());
            }

            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;

            // No classifier in this table reads Q1, so the value passed below does not affect the
            // result.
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
                return 4;
            }


        }

        private class A4 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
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
