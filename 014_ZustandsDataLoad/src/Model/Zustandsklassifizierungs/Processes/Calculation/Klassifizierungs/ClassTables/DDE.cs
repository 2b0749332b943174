/*
 * Class table for DDE damages, scored only for Betriebssicherheit. The first call adds two
 * handlers that share first-list codes A, C, D, E and third-list codes A to J and differ only in
 * the second list: A gives class 4 and B gives class 3. Each call flags only Betriebssicherheit,
 * clears the Q1 unit and returns the class of the handler GetHandler picks for the feature and
 * Ch1/Ch2.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{ 
 public class DDE : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DDE – Zufluss aus einem Anschluss";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DDE;
        }

        class A1 : IClassifier{public int CalculateTheClass(double x) { return 4; } }
        class A2 : IClassifier{public int CalculateTheClass(double x) { return 3; } }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;
                 addHandler(new string[]{ "A", "C", "D", "E" },  new string[]{ "A" },  new string[]{ "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" }, FeatureTested.Betriebssicherheit, new A1()); 
                       addHandler(new string[]{ "A", "C", "D", "E" },  new string[]{ "B" },  new string[]{ "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" }, FeatureTested.Betriebssicherheit, new A2()); 
                     }
            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f,d.Ch1,d.Ch2).CalculateTheClass(d.Q1);
        }
    }

}
