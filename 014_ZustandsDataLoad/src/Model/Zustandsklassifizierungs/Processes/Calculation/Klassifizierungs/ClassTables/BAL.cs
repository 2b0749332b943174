/*
 * Classifies damages of this code by Ch1, Ch2 and tested feature; every registration accepts only
 * Ch2 "A" to "D". Most Ch1 values affect only Dichtheit and have a fixed class. E affects only
 * Betriebssicherheit and grades Q1 as a percentage, while Z affects both features with class 2.
 * The flags and Q1's unit are written on d before the classifier is looked up, and the classifiers
 * are registered once per instance on the first call.
 */
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAL : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAL – Schadhafte Reparatur";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAL;
        }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (initialized == false)
            {
                // The flag is set first, so later calls skip the registrations.
                initialized = true;

                addHandler(new string[] { "A" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Dichtheit,
                    new A1());
                addHandler(new string[] { "B" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Dichtheit,
                    new B1());
                addHandler(new string[] { "C" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Dichtheit,
                    new C1());
                addHandler(new string[] { "D" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Dichtheit,
                    new D1());
                // E is registered only for Betriebssicherheit, matching the flags set for it
                // below.
                addHandler(new string[] { "E" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Betriebssicherheit,
                    new E1());
                addHandler(new string[] { "F" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Dichtheit,
                    new F1());
                addHandler(new string[] { "G" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Dichtheit,
                    new G1());
                addHandler(new string[] { "Z" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Dichtheit,
                    new Z1());
                addHandler(new string[] { "Z" }, new string[] { "A", "B", "C", "D" }, FeatureTested.Betriebssicherheit,
                    new Z2());
            }

            // These are the defaults for A to D, F and G: only Dichtheit applies.
            d.Dichtheit = true;
            d.Standsicherheit = false;
            d.Betriebssicherheit = false;

            // E swaps the defaults: Dichtheit is turned off and Betriebssicherheit on.
            if(d.Ch1 == "E")
            {
                d.Dichtheit = false;
                d.Betriebssicherheit = true;
            }
            // Z keeps Dichtheit and adds Betriebssicherheit, one flag for each Z classifier.
            if (d.Ch1 == "Z")
                d.Betriebssicherheit = true;

            // The unit is millimetres by default; C and E record a percentage, and Z has no unit.
            d.Q1MeasureUnit = MeasureUnit.MILIMETER;
            if (d.Ch1 == "C" || d.Ch1 == "E")
                d.Q1MeasureUnit = MeasureUnit.PERCENT;
            else if (d.Ch1 == "Z")
                d.Q1MeasureUnit = MeasureUnit.NONE;

            // Ch1 and Ch2 are passed unchanged; a Ch2 outside A to D matches none of the
            // registrations above.
            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        /// <summary>
        /// A, B and F share the fixed class 4 for Dichtheit.
        /// </summary>
        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }
        }

        private class B1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }
        }

        /// <summary>
        /// C and D are fixed at class 3, and Q1 is not read.
        /// </summary>
        private class C1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }
        
        private class D1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }
        
        /// <summary>
        /// Percent bands for E have limits 5, 20, 35 and 50, so 20 percent, which is not below 20,
        /// gives class 3.
        /// </summary>
        private class E1 : IClassifier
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
        
        private class F1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }
        }
        
        /// <summary>
        /// G and both Z classifiers give class 2.
        /// </summary>
        private class G1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }
        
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

    }
}
