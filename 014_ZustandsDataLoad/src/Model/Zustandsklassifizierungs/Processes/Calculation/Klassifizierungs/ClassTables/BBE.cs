/*
 * Grades the BBE code, other obstacles, mainly for Betriebssicherheit. The first CalculateClass
 * call registers a Q1 scale for Betriebssicherheit under Ch1 values A to H and Z. It also
 * registers a fixed Dichtheit class, but only under D and G. Each call flags Betriebssicherheit as
 * affected, adds Dichtheit only when Ch1 is D or G, treats Q1 as a percentage, and picks the
 * handler by feature and key.
 */
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BBE : BaseClassTable
    {
        bool initialized = false;

        #region ICharacterKlassifizierungContent Members

        public override string GetDescription()
        {
            return "BBE – Andere Hindernisse";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BBE;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                addHandler(new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "Z" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new A1());
                addHandler(new string[] { "D", "G" }, new string[] { "" }, FeatureTested.Dichtheit, new A2());
            }

            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            // Keeps the Dichtheit flag in step with the only two Ch1 values that have a Dichtheit
            // handler.
            if (d.Ch1 == "D" || d.Ch1 == "G")
                d.Dichtheit = true;
            d.Q1MeasureUnit = MeasureUnit.PERCENT;
            // The Betriebssicherheit lookup key uses "A" in place of Ch1, so every Ch1 is graded with
            // the handler stored under A; Dichtheit is looked up under Ch1.
            return GetHandler(f, new string[] { f == FeatureTested.Dichtheit ? d.Ch1 : "A", d.Ch2 }).CalculateTheClass(d.Q1);
        }

        #endregion

        class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // A finer scale with exclusive bounds 5, 20, 35 and 50: a Q1 of 4 gives 1, 20
                // gives 3, and 50 or more gives 5.
                if (DoubleComparator.LessThan(x, 5))
                    return 1;
                else
                    if (DoubleComparator.LessThan(x, 20))
                        return 2;
                    else
                        if (DoubleComparator.LessThan(x, 35))
                            return 3;
                        else
                            if (DoubleComparator.LessThan(x, 50))
                                return 4;
                            else
                                return 5;
            }
        }

        class A2 : IClassifier
        {
            /// <summary>
            /// Dichtheit class for Ch1 D or G, independent of Q1.
            /// </summary>
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }    
    }
}
