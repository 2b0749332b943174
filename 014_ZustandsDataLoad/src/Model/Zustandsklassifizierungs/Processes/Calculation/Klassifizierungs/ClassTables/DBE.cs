
/*
 * Classifies a damage code for Betriebssicherheit and Dichtheit using constant classifiers. The
 * first call registers four rows grouped by the first code list. Every call sets the Dichtheit and
 * Betriebssicherheit flags, clears Standsicherheit, sets the unit of d.Q1 to MILIMETER, and
 * returns the class from the handler that GetHandler returns.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DBE : BaseClassTable
  {
    bool initialized = false;
    public override string GetDescription() { return "DBE – Andere Hindernisse"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DBE; }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!initialized)
      {
        initialized = true;
        // Betriebssicherheit
        addHandler(new string[] { "A", "B", "C" }, new string[] { "" },
          new string[] { "C", "D", "E", "F", "H" },
          FeatureTested.Betriebssicherheit, new A1());

        addHandler(new string[] { "D", "E", "F", "G", "H", "Z" }, new string[] { "" },
          new string[] { "I", "J" },
          FeatureTested.Betriebssicherheit, new D1());
        // These Dichtheit rows cover only first codes D and G and third-list codes B through F.
        addHandler(new string[] { "D", "G" }, new string[] { "" },
          new string[] { "B", "C", "D", "E", "F" },
          FeatureTested.Dichtheit, new D2());
        addHandler(new string[] { "D", "G" }, new string[] { "" },
          new string[] { "B", "C", "D", "E", "F" },
          FeatureTested.Dichtheit, new D3());
      }

      d.Dichtheit = true;
      d.Standsicherheit = false;
      d.Betriebssicherheit = true;
      // Although the unit is millimetres, none of the classifiers reads d.Q1.
      d.Q1MeasureUnit = MeasureUnit.MILIMETER;
      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class D1 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class D2 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class D3 : IClassifier { public int CalculateTheClass(double x) { return 5; } }
  }
}
