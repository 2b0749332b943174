/*
 * Classifies a Damage for the table described as DAE by grading Q1 in millimetres. The first
 * CalculateClass call registers three entries with empty first and second codes. Every call then
 * sets the flags and returns the class from the classifier GetHandler picks for f and the Ch1/Ch2
 * pair.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    /// <summary>
    /// Fehlender Mörtel
    /// </summary>
    public class DAE : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DAE – Fehlender Mörtel";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DAE;
        }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                addHandler(new string[] { "" }, new string[] { "" }, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAE.A1());

                addHandler(new string[] { "" }, new string[] { "" }, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAE.A2());

                addHandler(new string[] { "" }, new string[] { "" }, new string[] { "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAE.A3());
            }

            d.Dichtheit = true;
            d.Standsicherheit = true;
            // Betriebssicherheit is false, and no Betriebssicherheit entry is registered above.
            d.Betriebssicherheit = false;
            d.Q1MeasureUnit = MeasureUnit.MILIMETER;

            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // Below 100 the class is 1, otherwise 2. A2 uses the same cut but jumps to 3.
                if (DoubleComparator.LessThan(x, 100)) return 1;
                else return 2;
            }


        }

        private class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 100)) return 1;
                else return 3;
            }


        }

        private class A3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // Unlike A1 and A2, this uses LessOrEqualThan, so each limit belongs to the lower
                // band: 10 gives 1, 100 gives 2 and 101 gives 3.
                if (DoubleComparator.LessOrEqualThan(x, 10)) return 1;
                else if (DoubleComparator.LessOrEqualThan(x, 100)) return 2;
                else return 3;
            }


        }
    }
}
