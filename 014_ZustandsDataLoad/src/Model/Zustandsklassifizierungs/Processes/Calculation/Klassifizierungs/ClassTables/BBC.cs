/*
 * Grades the BBC code, deposits, for Betriebssicherheit only. On the first CalculateClass call it
 * registers a single classifier for Ch1 values A, B, C and Z with an empty Ch2. Each call flags
 * Betriebssicherheit as the only affected feature, treats Q1 as a percentage and classifies it
 * with the handler registered for the requested feature.
 */
using System.Drawing;

using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BBC : BaseClassTable
    {
        bool initialized = false;

        #region ICharacterKlassifizierungContent Members

        public override string GetDescription()
        {
            return "BBC – Ablagerungen";
        }

        public override System.Drawing.Image GetImage()
        {
            return Properties.Resources.BBC;
        }

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                // Registration runs once per instance, and later calls reuse the stored handler.
                initialized = true;

                addHandler(new string[] { "A", "B", "C", "Z" }, new string[] { "" }, FeatureTested.Betriebssicherheit, new A1());
            }

            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.PERCENT;
            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }

        #endregion

        class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                // Thresholds 10, 25, 40 and 50 are exclusive upper bounds, so this scale starts at
                // class 1. A Q1 of 30 gives 3, and exactly 50 gives 5.
                if (DoubleComparator.LessThan(x, 10))
                    return 1;
                else
                    if (DoubleComparator.LessThan(x, 25))
                        return 2;
                    else
                        if (DoubleComparator.LessThan(x, 40))
                            return 3;
                        else
                            if (DoubleComparator.LessThan(x, 50))
                                return 4;
                            else
                                return 5;
            }
        }
    }
}
