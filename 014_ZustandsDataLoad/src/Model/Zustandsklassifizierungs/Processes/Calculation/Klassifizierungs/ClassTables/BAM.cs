/*
 * Classifies damages of this code by Ch1 and tested feature, with classifiers registered once per
 * instance on the first call; Q1 is never used. Dichtheit gives class 3 for A, B and C alike.
 * Standsicherheit gives 2 for A and C but 1 for B. Dichtheit and Standsicherheit are marked on d,
 * Betriebssicherheit is not, and Q1 gets no unit.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAM : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAM – Schadhafte Schweißnaht";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAM;
        }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (initialized == false)
            {
                initialized = true;

                // A single A1 instance serves all three Ch1 values for Dichtheit.
                addHandler(new string[] { "A", "B", "C" }, new string[] { "" }, FeatureTested.Dichtheit,
                    new A1());
                addHandler(new string[] { "A", "C" }, new string[] { "" }, FeatureTested.Standsicherheit,
                    new A2());
                addHandler(new string[] { "B" }, new string[] { "" }, FeatureTested.Standsicherheit,
                    new B2());
            }

            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;

            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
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
                return 2;
            }
        }

        /// <summary>
        /// B's Standsicherheit is the lowest class in this table.
        /// </summary>
        private class B2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }
        }
    }
}
