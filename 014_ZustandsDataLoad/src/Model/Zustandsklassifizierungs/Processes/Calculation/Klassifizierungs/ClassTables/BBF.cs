/*
 * Grades the BBF code, infiltration, with fixed classes that ignore Q1, which is why Q1 is marked
 * as having no unit. On the first CalculateClass call it registers handlers keyed by Ch1 with an
 * empty Ch2. A and B share one set of handlers, while C and D share their Dichtheit and
 * Betriebssicherheit handlers and differ only for Standsicherheit. Each call flags all three
 * features as affected.
 */
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BBF : BaseClassTable
    {
        bool initialized = false;

        #region ICharacterKlassifizierungContent Members

        public override string GetDescription()
        {
            return "BBF – Infiltration";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BBF;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                // For Ch1 A or B: Dichtheit gives 3, Standsicherheit gives 2 and
                // Betriebssicherheit gives 1.
                addHandler(new string[] { "A", "B" }, new string[] { "" }, FeatureTested.Dichtheit, new A1());
                addHandler(new string[] { "A", "B" }, new string[] { "" }, FeatureTested.Standsicherheit, new A2());
                addHandler(new string[] { "A", "B" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new A3());

                // For Ch1 C: Dichtheit gives 4, Standsicherheit gives 3 and Betriebssicherheit
                // gives 2. Ch1 D matches these except that Standsicherheit gives 4.
                addHandler(new string[] { "C" }, new string[] { "" }, FeatureTested.Standsicherheit, new C1());
                addHandler(new string[] { "C", "D" }, new string[] { "" }, FeatureTested.Dichtheit, new C2());
                addHandler(new string[] { "C", "D" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new C3());

                // Registered on its own because D's Standsicherheit class, 4, differs from C's
                // class of 3.
                addHandler(new string[] { "D" }, new string[] { "" }, FeatureTested.Standsicherheit, new D3());
            }

            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.NONE;
            // The lookup key is Ch1 and Ch2 as given, so a damage with Ch1 C asked for
            // Standsicherheit reaches C1 and gets 3.
            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        #endregion

        class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }

        class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }

        class A3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }
        }

        class C1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }

        class C2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }
        }

        class C3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }

        class D3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }
        }
    }
}
