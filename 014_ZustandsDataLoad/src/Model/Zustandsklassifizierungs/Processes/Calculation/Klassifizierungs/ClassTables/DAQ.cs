
/*
 * Classifies a damage code that concerns only Betriebssicherheit. On the first call it registers
 * four constant classifiers, each for a group of codes in the first code list. Each call sets only
 * the Betriebssicherheit flag, records ANZ as the unit of d.Q1, and returns the class from the
 * handler that GetHandler returns for f, d.Ch1 and d.Ch2.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAQ : BaseClassTable
  {
    bool initialized = false;

    public override string GetDescription() { return "DAQ – Schadhafte Steighilfen"; }

    public override System.Drawing.Image GetImage() { return Properties.Resources.DAQ; }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!initialized)
      {
        initialized = true;
        // First codes A, C, D, F, G, H, I, J and K share A1 (class 4). B, E and Z follow with
        // their own classifiers returning 5, 2 and 2.
        addHandler(new string[] { "A", "C", "D", "F", "G", "H", "I", "J", "K" }, new string[] { "" },
          new string[] { "C", "D", "F" },
          FeatureTested.Betriebssicherheit, new A1());
        addHandler(new string[] { "B" }, new string[] { "" },
          new string[] { "C", "D", "F" },
          FeatureTested.Betriebssicherheit, new B1());
        addHandler(new string[] { "E" }, new string[] { "" },
          new string[] { "C", "D", "F" },
          FeatureTested.Betriebssicherheit, new E1());
        addHandler(new string[] { "Z" }, new string[] { "" },
          new string[] { "C", "D", "F" },
          FeatureTested.Betriebssicherheit, new Z1());

      }

      // Dichtheit and Standsicherheit are set false, matching the absence of any registration for
      // those features here.
      d.Dichtheit = false;
      d.Standsicherheit = false;
      d.Betriebssicherheit = true;
      d.Q1MeasureUnit = MeasureUnit.ANZ;

      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 4; } }
    class B1 : IClassifier { public int CalculateTheClass(double x) { return 5; } }
    class E1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class Z1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
  }
}
