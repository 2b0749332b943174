
/*
 * Classifies a damage code that affects all three features. Its nine registrations are made with
 * addHandler on the first CalculateClass call. Every registration passes the same first and second
 * code lists, so the rows differ only in the third code list, the feature and the constant
 * classifier. Each call flags all three features, sets no unit, and returns the result of the
 * handler GetHandler picks for f, d.Ch1 and d.Ch2.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DBF : BaseClassTable
  {
    /// <summary>
    /// Guards the one-time registration; it is set before the addHandler calls run.
    /// </summary>
    bool initialized = false;
    public override string GetDescription() { return "DBF – Infiltration"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DBF; }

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

        // Betriebssicherheit
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" },
          FeatureTested.Betriebssicherheit, new A4());

        // Standsicherheit
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "B", "C", "D", "E", "F" },
          FeatureTested.Standsicherheit, new C1());
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "C", "D", "E", "F", "H" },
          FeatureTested.Dichtheit, new C2());
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "I", "J" },
          FeatureTested.Dichtheit, new C3());
        // For Betriebssicherheit, the C4 row covers third-list codes A through J and returns 2,
        // while the earlier A4 row over the same codes returns 1.
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" },
          FeatureTested.Betriebssicherheit, new C4());
        // For Standsicherheit, the D1 row returns 4, the C1 row returns 3 and the A3 row returns
        // 2; all three use third-list codes B through F.
        addHandler(new string[] { "" }, new string[] { "" },
          new string[] { "B", "C", "D", "E", "F" },
          FeatureTested.Standsicherheit, new D1());
      }

      // All three flags are set true, since every feature has registrations above.
      d.Dichtheit = true;
      d.Standsicherheit = true;
      d.Betriebssicherheit = true;
      d.Q1MeasureUnit = MeasureUnit.NONE;

      // The class comes from whichever registered classifier GetHandler returns; d.Q1 is passed
      // but ignored by every classifier in this file.
      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class A2 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class A3 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    /// <summary>
    /// A4 returns 1, the lowest constant among these classifiers.
    /// </summary>
    class A4 : IClassifier { public int CalculateTheClass(double x) { return 1; } }
    class C1 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class C2 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class C3 : IClassifier { public int CalculateTheClass(double x) { return 4; } }
    class C4 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class D1 : IClassifier { public int CalculateTheClass(double x) { return 4; } }
  }
}
