/*
 * Grades the BBD code, soil entering the pipe, for all three features. On the first CalculateClass
 * call it registers handlers for Ch1 values A, B, C, D and Z with an empty Ch2. Dichtheit and
 * Standsicherheit get a fixed class, and Betriebssicherheit gets a Q1-based scale. Each call flags
 * all three features as affected and treats Q1 as a percentage.
 */
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BBD : BaseClassTable
    {
        bool initialized = false;

        #region ICharacterKlassifizierungContent Members

        public override string GetDescription()
        {
            return "BBD – Eindringender Boden";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BBD;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                addHandler(new string[] { "A", "B", "C", "D", "Z" }, new string[] { "" }, FeatureTested.Dichtheit, new A1());
                addHandler(new string[] { "A", "B", "C", "D", "Z" }, new string[] { "" }, FeatureTested.Standsicherheit, new A2());
                addHandler(new string[] { "A", "B", "C", "D", "Z" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new A3());
            }

            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.PERCENT;
            // Example: a Q1 of 12 percent gives 4 for Dichtheit, 5 for Standsicherheit and 3 for
            // Betriebssicherheit.
            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        #endregion
    
        #region PIPE

        class A1 : IClassifier
        {
            /// <summary>
            /// Fixed class, and the Q1 argument is not read.
            /// </summary>
            public int CalculateTheClass(double x)
            {
                return 4;
            }
        }

        class A2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }
        }

        class A3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // Exclusive upper bounds are 10, 20 and 30, so from 30 percent up the class is 5.
                if (DoubleComparator.LessThan(x, 10))
                    return 2;
                else
                    if (DoubleComparator.LessThan(x, 20))
                        return 3;
                    else
                        if (DoubleComparator.LessThan(x, 30))
                            return 4;
                        else
                            return 5;
            }
        }

        #endregion
    }
}
