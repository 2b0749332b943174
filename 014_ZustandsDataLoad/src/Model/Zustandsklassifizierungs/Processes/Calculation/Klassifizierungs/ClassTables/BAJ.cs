/*
 * Classifies damages of this code, where the lookup key for Dichtheit depends on the pipe's
 * profile height. For Ch1 "A" or "C" with Dichtheit, the key gets a suffix from the Profilhoehe of
 * the inspected Rohrleitung, so each height band has its own threshold table. Other features, and
 * Ch1 "B", use Ch1 alone. The flags and Q1's unit (millimetres, or degrees for C) are written on
 * d, and then the chosen classifier grades Q1. Classifiers are registered once per instance on the
 * first call.
 */
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAJ : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAJ – Verschobene Verbindung";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAJ;
        }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (initialized == false)
            {
                // The flag is set first so the registrations below run only once per instance.
                initialized = true;

                // These suffixed keys must match exactly the strings built below; if one side is
                // renamed, its classifier is no longer found.
                addHandler(new string[] { "Ax400" }, new string[] { "" }, FeatureTested.Dichtheit,
                    new A1());
                addHandler(new string[] { "A400x800" }, new string[] { "" }, FeatureTested.Dichtheit,
                    new A2());
                addHandler(new string[] { "A800x" }, new string[] { "" }, FeatureTested.Dichtheit,
                    new A3());
                // Plain "A" and "C" keys serve Standsicherheit, because the suffix is added only
                // for Dichtheit.
                addHandler(new string[] { "A" }, new string[] { "" }, FeatureTested.Standsicherheit,
                    new A4());
                addHandler(new string[] { "B" }, new string[] { "" }, FeatureTested.Dichtheit,
                    new B1());
                addHandler(new string[] { "B" }, new string[] { "" }, FeatureTested.Standsicherheit,
                    new B2());
                addHandler(new string[] { "B" }, new string[] { "" }, FeatureTested.Betriebssicherheit,
                    new B3());
                addHandler(new string[] { "Cx200" }, new string[] { "" }, FeatureTested.Dichtheit,
                    new C1());
                addHandler(new string[] { "C200x500" }, new string[] { "" }, FeatureTested.Dichtheit,
                    new C2());
                addHandler(new string[] { "C500x" }, new string[] { "" }, FeatureTested.Dichtheit,
                    new C3());
                addHandler(new string[] { "C" }, new string[] { "" }, FeatureTested.Standsicherheit,
                    new C4());
            }

            // Starts as Ch1 and gains a height suffix only in the two Dichtheit cases below.
            string key = d.Ch1;

            if(d.Ch1 == "A" && f == FeatureTested.Dichtheit)
            {
                // Walks from the damage to its inspection's selected element, which must be a
                // Rohrleitung or the cast throws. This is read only when a suffix is needed.
                double profilhoehe = ((Rohrleitung)d.Parent.Parent.InspizierteAbwasser.OptischeInspektion.Auswahlelement).RGrunddaten.Profilhoehe;

                // Each band includes its upper bound: 400 gives "Ax400", 600 gives "A400x800", and
                // 801 gives "A800x".
                if (profilhoehe <= 400)
                    key += "x400";
                else if(profilhoehe <= 800)
                    key += "400x800";
                else
                    key += "800x";
            }

            if (d.Ch1 == "C" && f == FeatureTested.Dichtheit)
            {
                double profilhoehe = ((Rohrleitung)d.Parent.Parent.InspizierteAbwasser.OptischeInspektion.Auswahlelement).RGrunddaten.Profilhoehe;

                // Same scheme with bounds 200 and 500. A profile 300 high yields "C200x500", and a
                // Q1 of 2.5 degrees then gets class 2 from C2.
                if (profilhoehe <= 200)
                    key += "x200";
                else if (profilhoehe <= 500)
                    key += "200x500";
                else
                    key += "500x";
            }

            // Every call overwrites these flags. All three Ch1 values mark Dichtheit and
            // Standsicherheit; only B also marks Betriebssicherheit.
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;

            if(d.Ch1 == "B")
                d.Betriebssicherheit = true;

            // Q1 is in millimetres except for C, where it is an angle in degrees.
            d.Q1MeasureUnit = MeasureUnit.MILIMETER;
            if (d.Ch1 == "C")
                d.Q1MeasureUnit = MeasureUnit.DEGREE;

            // Ch2 is passed unchanged; every registration in this table lists only an empty Ch2.
            return GetHandler(f, key, d.Ch2).CalculateTheClass(d.Q1);
        }

        /// <summary>
        /// For profile heights up to 400: Q1 in millimetres below 20 gives 1, then the limits are
        /// 30, 50 and 70, and anything beyond gives 5.
        /// </summary>
        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 20))
                    return 1;
                else if (DoubleComparator.LessThan(x, 30))
                    return 2;
                else if (DoubleComparator.LessThan(x, 50))
                    return 3;
                else if (DoubleComparator.LessThan(x, 70))
                    return 4;
                else
                    return 5;
            }
        }

        /// <summary>
        /// For heights above 400 up to 800, the bands are wider, with limits 20, 40, 60 and 80. For
        /// example, 45 mm is below 60 but not below 40, so it gives class 3.
        /// </summary>
        private class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 20))
                    return 1;
                else if (DoubleComparator.LessThan(x, 40))
                    return 2;
                else if (DoubleComparator.LessThan(x, 60))
                    return 3;
                else if (DoubleComparator.LessThan(x, 80))
                    return 4;
                else
                    return 5;
            }
        }

        /// <summary>
        /// For heights above 800, the limits are 20, 40, 65 and 90, so 70 mm gives class 4.
        /// </summary>
        private class A3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 20))
                    return 1;
                else if (DoubleComparator.LessThan(x, 40))
                    return 2;
                else if (DoubleComparator.LessThan(x, 65))
                    return 3;
                else if (DoubleComparator.LessThan(x, 90))
                    return 4;
                else
                    return 5;
            }
        }

        /// <summary>
        /// Standsicherheit for A is always class 1, whatever Q1 is.
        /// </summary>
        private class A4 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }
        }

        /// <summary>
        /// Dichtheit for B grades millimetres with limits 10, 20, 30 and 50; 25 mm gives class 3.
        /// </summary>
        private class B1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 10))
                    return 1;
                else if (DoubleComparator.LessThan(x, 20))
                    return 2;
                else if (DoubleComparator.LessThan(x, 30))
                    return 3;
                else if (DoubleComparator.LessThan(x, 50))
                    return 4;
                else
                    return 5;
            }
        }

        private class B2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }
        }

        /// <summary>
        /// Betriebssicherheit for B has only two classes: below 10 gives 1, and anything else gives
        /// 2.
        /// </summary>
        private class B3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 10))
                    return 1;
                return 2;
            }
        }

        /// <summary>
        /// Angle limits for heights up to 200 are 5, 7, 9 and 12 degrees.
        /// </summary>
        private class C1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 5))
                    return 1;
                else if (DoubleComparator.LessThan(x, 7))
                    return 2;
                else if (DoubleComparator.LessThan(x, 9))
                    return 3;
                else if (DoubleComparator.LessThan(x, 12))
                    return 4;
                else
                    return 5;
            }
        }

        /// <summary>
        /// Heights above 200 up to 500 use tighter angle limits of 2, 3, 4 and 6.
        /// </summary>
        private class C2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 2))
                    return 1;
                else if (DoubleComparator.LessThan(x, 3))
                    return 2;
                else if (DoubleComparator.LessThan(x, 4))
                    return 3;
                else if (DoubleComparator.LessThan(x, 6))
                    return 4;
                else
                    return 5;
            }
        }

        /// <summary>
        /// For heights above 500, the limits are 1, 3, 4 and 6, so only angles below 1 degree stay
        /// class 1.
        /// </summary>
        private class C3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                if (DoubleComparator.LessThan(x, 1))
                    return 1;
                else if (DoubleComparator.LessThan(x, 3))
                    return 2;
                else if (DoubleComparator.LessThan(x, 4))
                    return 3;
                else if (DoubleComparator.LessThan(x, 6))
                    return 4;
                else
                    return 5;
            }
        }
        
        /// <summary>
        /// Standsicherheit for C is fixed at 1.
        /// </summary>
        private class C4 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }
        }
    }
}
