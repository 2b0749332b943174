/*
 * Class table for DBG damages. The first CalculateClass call on an instance passes two constant
 * classifiers to addHandler with identical code lists: class 4 for Dichtheit and class 2 for
 * Standsicherheit. Every call then flags the damage for those two features and not
 * Betriebssicherheit, clears the Q1 unit, and returns the class of the handler GetHandler picks
 * for the feature and Ch1/Ch2.
 */
using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{ 
 public class DBG : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DBG – Exfiltration";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DBG;
        }

        class A1 : IClassifier{public int CalculateTheClass(double x) { return 4; } }
        class A2 : IClassifier{public int CalculateTheClass(double x) { return 2; } }

        /// <summary>
        /// Per-instance flag so addHandler runs only on the first CalculateClass call.
        /// </summary>
        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;
                 addHandler(new string[]{ "" },  new string[]{ "" },  new string[]{ "I", "J" }, FeatureTested.Dichtheit, new A1()); 
                       addHandler(new string[]{ "" },  new string[]{ "" },  new string[]{ "I", "J" }, FeatureTested.Standsicherheit, new A2()); 
                     }
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = false;
            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f,d.Ch1,d.Ch2).CalculateTheClass(d.Q1);
        }
    }

}
