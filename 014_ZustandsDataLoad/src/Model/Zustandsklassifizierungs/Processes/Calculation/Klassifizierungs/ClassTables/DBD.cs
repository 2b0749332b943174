
/*
 * Classifies a damage code that affects all three features. The first call registers one constant
 * classifier per row: two for Dichtheit, one for Standsicherheit and one for Betriebssicherheit.
 * Every call then marks Dichtheit, Standsicherheit and Betriebssicherheit as affected, sets no
 * unit, and returns the class of the handler GetHandler selects for f, d.Ch1 and d.Ch2.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DBD : BaseClassTable
  {
    bool initialized = false;
    public override string GetDescription() { return "DBD – Eindringen von Bodenmaterial"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DBD; }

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
        // Standsicherheit rows resolve to A3, which returns 5, the highest constant in this table.
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "B", "C", "D", "E", "F" },
          FeatureTested.Standsicherheit, new A3());

        // Betriebssicherheit
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "B", "C", "D", "E", "F" },
          FeatureTested.Betriebssicherheit, new A4());
      }

      // All three flags are true because each feature has at least one registration above.
      d.Dichtheit = true;
      d.Standsicherheit = true;
      d.Betriebssicherheit = true;
      d.Q1MeasureUnit = MeasureUnit.NONE;

      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class A2 : IClassifier { public int CalculateTheClass(double x) { return 4; } }
    class A3 : IClassifier { public int CalculateTheClass(double x) { return 5; } }
    /// <summary>
    /// A4 returns 2 for the Betriebssicherheit row.
    /// </summary>
    class A4 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
  }
}
