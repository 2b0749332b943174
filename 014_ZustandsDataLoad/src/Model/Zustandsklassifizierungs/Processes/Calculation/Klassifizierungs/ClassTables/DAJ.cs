/*
 * Classifies a damage of code DAJ, which is flagged for Dichtheit and Standsicherheit. Ch1 A, B or
 * C maps to class 2 under Dichtheit and class 1 under Standsicherheit, each through a handler that
 * ignores Q1. Handlers are registered on the first CalculateClass call only, guarded by the
 * initialized field.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAJ : BaseClassTable
  {
    private bool initialized = false;
    public override string GetDescription()
    {
      return "DAJ – Verschobene Verbindung";
    }

    public override System.Drawing.Image GetImage()
    {
      return ZustandsDataLoad.Properties.Resources.DAJ;
    }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!this.initialized)
      {
        this.initialized = true;
        this.addHandler(new string[3]{ "A", "B", "C" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAJ.A1());
        this.addHandler(new string[3]{ "A", "B", "C" }, new string[1]{ "" }, new string[4]
        {
          "B",
          "C",
          "D",
          "F"
        }, FeatureTested.Standsicherheit, new DAJ.A2());
      }
      // These flags are reset on every call, so they always reflect this class table, whatever the
      // Damage carried before.
      d.Dichtheit = true;
      d.Standsicherheit = true;
      d.Betriebssicherheit = false;
      d.Q1MeasureUnit = MeasureUnit.NONE;
      return this.GetHandler(f, new string[2]{ d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
    }

    private class A1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class A2 : IClassifier
    {
      public int CalculateTheClass(double x) => 1;
    }
  }
}
