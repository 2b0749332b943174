/*
 * Class table for DCL damages, scored only for Betriebssicherheit. The first call adds one
 * handler, for first-list codes A, B or C with second-list code A and third-list code F, that
 * always yields class 2. Each call flags only Betriebssicherheit, clears the Q1 unit and returns
 * the class chosen through GetHandler.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{ 
 public class DCL : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DCL – Rohrdurchführung durch Schacht bzw. Inspektionsöffnung";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DCL;
        }

        class A1 : IClassifier{public int CalculateTheClass(double x) { return 2; } }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;
                 addHandler(new string[]{ "A", "B", "C" },  new string[]{ "A" },  new string[]{ "F" }, FeatureTested.Betriebssicherheit, new A1()); 
                     }
            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f,d.Ch1,d.Ch2).CalculateTheClass(d.Q1);
        }
    }

}
