
/*
 * Classifies a damage code for Dichtheit and Betriebssicherheit. On first use it registers three
 * handlers with addHandler, reusing one classifier for two of them. Every call flags those two
 * features, clears Standsicherheit, sets no unit, and returns the class of the handler GetHandler
 * finds for f, d.Ch1 and d.Ch2.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DBA : BaseClassTable
  {
    private bool initialized = false;
    public override string GetDescription() { return "DBA – Wurzeln"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DBA; }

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

        // Betriebssicherheit
        addHandler(new string[] { "A", "B", "C" }, new string[] { "" },
          new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" },
          FeatureTested.Betriebssicherheit, new A2());
      }

      d.Dichtheit = true;
      d.Standsicherheit = false;
      d.Betriebssicherheit = true;
      d.Q1MeasureUnit = MeasureUnit.NONE;

      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class A2 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class A3 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
  }
}
