/*
 * Classifies damages of this code by Ch1, Ch2 and tested feature, registering its classifiers once
 * per instance on the first call. Ch1 "A" has fixed classes for Dichtheit and Betriebssicherheit,
 * and these depend on whether Ch2 is "A" or one of "B" to "D". Ch1 "Z" is graded from Q1 as a
 * percentage and is registered only for Betriebssicherheit. Each call rewrites the feature flags
 * and Q1's unit on d before the lookup.
 */
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAI : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAI – Einragendes Dichtungsmaterial";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAI;
        }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (initialized == false)
            {
                // The flag is set before registering, so later calls skip this block; the handlers
                // stay on this instance.
                initialized = true;

                addHandler(new string[] { "A" }, new string[] { "A" }, FeatureTested.Dichtheit,
                    new A1());
                addHandler(new string[] { "A" }, new string[] { "A" }, FeatureTested.Betriebssicherheit,
                    new A2());
                addHandler(new string[] { "A" }, new string[] { "B", "C", "D" }, FeatureTested.Dichtheit,
                    new A3());
                addHandler(new string[] { "A" }, new string[] { "B", "C", "D" }, FeatureTested.Betriebssicherheit,
                    new A4());
                addHandler(new string[] { "Z" }, new string[] { "" }, FeatureTested.Betriebssicherheit, 
                    new Z1());
            }

            d.Dichtheit = true;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;

            // Z clears Dichtheit, so only Betriebssicherheit stays marked for it, matching the
            // single Z registration.
            if(d.Ch1 == "Z")
                d.Dichtheit = false;

            d.Q1MeasureUnit = MeasureUnit.NONE;
            if (d.Ch1 == "Z")
                d.Q1MeasureUnit = MeasureUnit.PERCENT;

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
                return 1;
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

        /// <summary>
        /// Grades the percentage Q1 into five bands: below 5 gives 1, below 20 gives 2, below 35
        /// gives 3, below 50 gives 4, and anything else gives 5. For example, 25 is not below 5 or
        /// 20 but is below 35, so it gives class 3.
        /// </summary>
        private class Z1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 5))
                    return 1;
                else if (DoubleComparator.LessThan(x, 20))
                    return 2;
                else if(DoubleComparator.LessThan(x, 35))
                    return 3;
                else if(DoubleComparator.LessThan(x, 50))
                        return 4;
                else
                    return 5;
            }
        }
    }
}
