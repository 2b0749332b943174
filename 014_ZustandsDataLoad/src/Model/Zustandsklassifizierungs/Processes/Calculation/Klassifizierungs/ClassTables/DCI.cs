/*
 * Class table for DCI damages, scored only for Betriebssicherheit. The first CalculateClass call
 * on an instance adds one handler yielding class 2. Each call flags only Betriebssicherheit,
 * clears the Q1 unit and returns the class of the handler GetHandler picks for the feature and
 * Ch1/Ch2, without using Q1.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{ 
 public class DCI : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DCI – Gerinne";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DCI;
        }

        class A1 : IClassifier{public int CalculateTheClass(double x) { return 2; } }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;
                 addHandler(new string[]{ "A" },  new string[]{ "" },  new string[]{ "I" }, FeatureTested.Betriebssicherheit, new A1()); 
                     }
            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f,d.Ch1,d.Ch2).CalculateTheClass(d.Q1);
        }
    }

}
