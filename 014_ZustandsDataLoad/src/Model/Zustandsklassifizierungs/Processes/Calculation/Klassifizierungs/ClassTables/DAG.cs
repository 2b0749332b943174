/*
 * Classifies a Damage for the table described as DAG, for Betriebssicherheit only and with empty
 * first and second codes. The first CalculateClass call registers two entries split by the third
 * array. Every call marks only Betriebssicherheit as applicable, sets Q1 to millimetres and
 * returns the class that GetHandler's classifier computes.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    /// <summary>
    /// Einragender Anschluss
    /// </summary>
    public class DAG : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DAG – Einragender Anschluss";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DAG;
        }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                addHandler(new string[] { "" }, new string[] { "" }, new string[] {"C", "D", "E", "F"},
                    FeatureTested.Betriebssicherheit, new DAG.A1());

                addHandler(new string[] { "" }, new string[] { "" }, new string[] { "I", "J" },
                    FeatureTested.Betriebssicherheit, new DAG.A2());

            }

            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true; //alle!

            d.Q1MeasureUnit = MeasureUnit.MILIMETER; //ALLE!

            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // With a strict LessThan, 150 gives 2 and exactly 400 gives 5.
                if (DoubleComparator.LessThan(x, 100)) return 1;
                else if (DoubleComparator.LessThan(x, 200)) return 2;
                else if (DoubleComparator.LessThan(x, 300)) return 3;
                else if (DoubleComparator.LessThan(x, 400)) return 4;
                else return 5;
            }


        }

        private class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }
    }
}
