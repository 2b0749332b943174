/*
 * Class table for DCJ damages, scored only for Betriebssicherheit. On the first call two handlers
 * are added with the same third code list: first-list codes B or F always give class 5, and C, D,
 * G or H give class 2. Each call flags only Betriebssicherheit, clears the Q1 unit and returns the
 * class from the handler GetHandler selects for the feature and Ch1/Ch2.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{ 
 public class DCJ : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DCJ – Sicherheitsketten/ -balken";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DCJ;
        }

        class B1 : IClassifier{public int CalculateTheClass(double x) { return 5; } }
        class C1 : IClassifier{public int CalculateTheClass(double x) { return 2; } }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;
                 addHandler(new string[]{ "B", "F" },  new string[]{ "" },  new string[]{ "F" }, FeatureTested.Betriebssicherheit, new B1()); 
                   addHandler(new string[]{ "C", "D", "G", "H" },  new string[]{ "" },  new string[]{ "F" }, FeatureTested.Betriebssicherheit, new C1()); 
                     }
            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f,d.Ch1,d.Ch2).CalculateTheClass(d.Q1);
        }
    }

}
