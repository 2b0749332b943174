
/*
 * Derives the condition class for one damage code. On the first CalculateClass call it uses
 * addHandler to register classifiers for Dichtheit and Standsicherheit; each classifier returns a
 * fixed value. On every call it then sets the Damage record's feature flags and measure unit, asks
 * GetHandler for the classifier that matches f, d.Ch1 and d.Ch2, and returns that classifier's
 * result.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAM : BaseClassTable
  {
    /// <summary>
    /// Set on the first CalculateClass call so that the registrations below run only once per
    /// instance.
    /// </summary>
    bool initialized = false;
    public override string GetDescription() { return "DAM – Schadhafte Schweißnaht"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DAM; }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!initialized)
      {
        initialized = true;
        // Dichtheit
        addHandler(new string[] { "A", "B", "C" }, new string[] { "" },
          new string[] { "C", "D", "E", "F", "H" },
          FeatureTested.Dichtheit, new A1());
        addHandler(new string[] { "A", "B", "C" }, new string[] { "" },
          new string[] { "I", "J" },
          FeatureTested.Dichtheit, new A2());

        // Standsicherheit
        addHandler(new string[] { "A", "C" }, new string[] { "" },
          new string[] { "B", "C", "D", "F" },
          FeatureTested.Standsicherheit, new A3());

        // The Standsicherheit rows split by the first code list: "A" or "C" go to A3, which
        // returns 2, while "B" goes to B1, which returns 1.
        addHandler(new string[] { "B" }, new string[] { "" },
          new string[] { "B", "C", "D", "F" },
          FeatureTested.Standsicherheit, new B1());

      }

      d.Dichtheit = true;
      d.Standsicherheit = true;
      d.Betriebssicherheit = false;
      d.Q1MeasureUnit = MeasureUnit.NONE;

      // Every classifier here ignores d.Q1, so the returned class depends only on which handler
      // the lookup selects.
      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class A2 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class A3 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class B1 : IClassifier { public int CalculateTheClass(double x) { return 1; } }
  }
}
