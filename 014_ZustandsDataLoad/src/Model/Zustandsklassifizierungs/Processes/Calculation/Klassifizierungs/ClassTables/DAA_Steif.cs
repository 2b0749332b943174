/*
 * Classifies a Damage for the table described as DAA for bending-stiff materials. The first
 * CalculateClass call registers two classifiers. After that, every call sets the feature flags and
 * the percent unit on the Damage and passes Q1 to the classifier that GetHandler picks for f and
 * the Ch1/Ch2 pair.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    /// <summary>
    /// Verformung (biegesteife Werkstoffe)
    /// </summary>
    public class DAA_Steif : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DAA – Verformung (biegesteife Werkstoffe)(";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DAA_S;
        }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            // The initialized flag limits registration to the first call on this instance. The
            // Standsicherheit entry ignores Q1.
            if (!initialized)
            {
                initialized = true;

                addHandler(new string[] { "A", "B"}, new string[] { "" }, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Standsicherheit, new DAA_Steif.A1());//Фиксированное Заключение - 3

                addHandler(new string[] { "A", "B"}, new string[] {""}, new string[] { "B", "C", "D", "F" },
                    FeatureTested.Betriebssicherheit, new DAA_Steif.A2());
            }

            // These flags are written on every call, whatever f is. Only Standsicherheit and
            // Betriebssicherheit have handlers registered above.
            d.Dichtheit = false;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;

            d.Q1MeasureUnit = MeasureUnit.PERCENT;

            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // Bands are 10 wide. With a strict LessThan, 25 gives 3 and exactly 40 gives 5.
                if (DoubleComparator.LessThan(x, 10)) return 1;
                else if (DoubleComparator.LessThan(x, 20)) return 2;
                else if (DoubleComparator.LessThan(x, 30)) return 3;
                else if (DoubleComparator.LessThan(x, 40)) return 4;
                else return 5;
            }


        }
    }
}
