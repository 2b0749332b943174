/*
 * Class table for DCM damages, scored only for Betriebssicherheit. The first call adds one
 * handler, for first-list codes B or C and third-list code A, that always yields class 2. Each
 * call flags only Betriebssicherheit, clears the Q1 unit and returns the class of the handler
 * GetHandler picks for the feature and Ch1/Ch2.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{ 
 public class DCM : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DCM – Schmutzfänger unter der Abdeckung";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DCM;
        }

        class A1 : IClassifier{public int CalculateTheClass(double x) { return 2; } }

        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;
                 addHandler(new string[]{ "B", "C" },  new string[]{ "" },  new string[]{ "A" }, FeatureTested.Betriebssicherheit, new A1()); 
                     }
            d.Dichtheit = false;
            d.Standsicherheit = false;
            d.Betriebssicherheit = true;
            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f,d.Ch1,d.Ch2).CalculateTheClass(d.Q1);
        }
    }

}
