
/*
 * Computes the class for a damage code whose classifiers all return constants. The first
 * CalculateClass call registers two Dichtheit classifiers and one Standsicherheit classifier.
 * Every call then flags Dichtheit and Standsicherheit, clears Betriebssicherheit, sets no measure
 * unit, and returns the class of the handler GetHandler selects for f, d.Ch1 and d.Ch2.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAN : BaseClassTable
  {
    bool initialized = false;
    public override string GetDescription() { return "DAN – Poröse Wand"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DAN; }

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

      // d.Q1 is passed along but never read by these classifiers.
      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class A2 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class A3 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
  }
}
