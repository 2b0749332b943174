/*
 * Classifies damages of this code by Ch1, Ch2 and tested feature. Ch1 "A" or "E" gives class 0 at
 * once; any other Ch1 is classified by one registered on first use. Before the lookup, only
 * Dichtheit is marked on d and Q1 gets no unit. B, C and D share one classifier that returns 3,
 * and Z has one that returns 2; neither reads Q1.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    public class BAH : BaseClassTable
    {
        public override string GetDescription()
        {
            return "BAH – Schadhafter Anschluss";
        }

        public override Image GetImage()
        {
            return Properties.Resources.BAH;
        }

        private bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            // Ch1 "A" or "E" returns class 0 before any handler is registered or any flag on d is
            // written.
            if(d.Ch1 == "A" || d.Ch1 == "E")
                return 0;

            if(initialized == false)
            {
                initialized = true;

                addHandler(new string[] { "B", "C", "D" }, new string[] { "" }, FeatureTested.Dichtheit, new B1());
                addHandler(new string[] { "Z" }, new string[] { "" }, FeatureTested.Dichtheit, new Z1());
            }

            d.Dichtheit = true;
            d.Standsicherheit = false;
            d.Betriebssicherheit = false;

            if(d.Ch1 == "A" || d.Ch1 == "E")
                d.Dichtheit = false;

            d.Q1MeasureUnit = MeasureUnit.NONE;


            return GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
        }

        private class B1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }
        }
        private class Z1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }
        }
    }
}
