/*
 * Classifies a Damage for the table described as DAB. The first CalculateClass call registers
 * eight classifiers, each keyed by three code arrays and a FeatureTested value. Every call then
 * sets the feature flags, marks Q1 as millimetres and hands Q1 to the classifier GetHandler
 * returns for f and the Ch1/Ch2 pair. Dichtheit classes depend only on the codes and are fixed per
 * entry. Standsicherheit with second code A grades Q1 into five bands.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    /// <summary>
    /// Rissbildung
    /// </summary>
    public class DAB : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DAB – Rissbildung";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DAB;
        }

        /// <summary>
        /// The flag is set before the registrations, so addHandler runs only during the first
        /// CalculateClass call on this instance.
        /// </summary>
        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                addHandler(new string[] { "A" }, new string[] { "A", "B", "C", "D", "E" }, new string[] { "C", "D", "E", "F", "H", "I", "J" },
                    FeatureTested.Dichtheit, new DAB.A1());

                addHandler(new string[] { "B" }, new string[] { "A", "B", "C", "D", "E" }, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAB.B1());

                addHandler(new string[] { "B" }, new string[] { "A", "B", "C", "D", "E" }, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAB.B2());

                addHandler(new string[] { "C" }, new string[] { "A", "B", "C", "D", "E" }, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAB.C1());

                addHandler(new string[] { "C" }, new string[] { "A", "B", "C", "D", "E" }, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAB.C2());

                // For Standsicherheit the second code alone selects the classifier. A grades Q1, B
                // returns 1, and C, D or E return 2.
                addHandler(new string[] { "A", "B", "C" }, new string[] { "A" }, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAB.A2());

                addHandler(new string[] { "A", "B", "C" }, new string[] { "B" }, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAB.A3());// Фиксированное Заключение 1

                addHandler(new string[] { "A", "B", "C" }, new string[] { "C", "D", "E" }, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAB.A4());// Фиксированное Заключение 2

            }

            d.Dichtheit = true;
            d.Standsicherheit = true;
            // Betriebssicherheit is false here, and no Betriebssicherheit entry is registered
            // above.
            d.Betriebssicherheit = false;

            d.Q1MeasureUnit = MeasureUnit.MILIMETER;

            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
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
                return 4;
            }


        }

        private class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // Millimetre bands are cut at 1, 3, 5 and 8. With a strict LessThan, 0.5 gives 1,
                // 4 gives 3 and 8 gives 5.
                if (DoubleComparator.LessThan(x, 1)) return 1;
                else if (DoubleComparator.LessThan(x, 3)) return 2;
                else if (DoubleComparator.LessThan(x, 5)) return 3;
                else if (DoubleComparator.LessThan(x, 8)) return 4;
                else return 5;
            }


        }

        private class A3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }


        }

        private class A4 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }
    }
}
