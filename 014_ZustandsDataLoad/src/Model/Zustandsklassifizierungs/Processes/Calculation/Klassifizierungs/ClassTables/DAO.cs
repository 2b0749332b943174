
/*
 * Computes the class for a damage code from three constant classifiers. They are registered once:
 * A1 and A2 for Dichtheit, and A3 for Standsicherheit. Each call marks Dichtheit and
 * Standsicherheit as affected, leaves Betriebssicherheit false, sets the unit of d.Q1 to NONE, and
 * returns what the classifier found by GetHandler yields.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAO : BaseClassTable
  {
    private bool initialized = false;
    public override string GetDescription() { return "DAO – Boden sichtbar"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DAO; }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!initialized)
      {
        initialized = true;
        // Dichtheit
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "C", "D", "E", "F", "H" },
          FeatureTested.Dichtheit, new A1());
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "I", "J" },
          FeatureTested.Dichtheit, new A2());

        // Standsicherheit
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "B", "C", "D", "E", "F" },
          FeatureTested.Standsicherheit, new A3());
      }

      d.Dichtheit = true;
      d.Standsicherheit = true;
      d.Betriebssicherheit = false;
      d.Q1MeasureUnit = MeasureUnit.NONE;

      // The result does not vary with d.Q1, because every nested classifier discards its argument.
      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class A2 : IClassifier { public int CalculateTheClass(double x) { return 4; } }
    class A3 : IClassifier { public int CalculateTheClass(double x) { return 4; } }
  }
}
