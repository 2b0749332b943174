
/*
 * Classifies a damage code judged only for Betriebssicherheit. A single registration covers first
 * codes A, B, C and Z and the full third list A through J; each call returns its class.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DBB : BaseClassTable
  {
    bool initialized = false;
    public override string GetDescription() { return "DBB – Anhaftende Stoffe"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DBB; }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!initialized)
      {
        initialized = true;
        // Every registered combination resolves to A1, so the result is 2 whatever d.Q1 holds.
        addHandler(new string[] { "A", "B", "C", "Z" }, new string[] { "" },
          new string[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" },
          FeatureTested.Betriebssicherheit, new A1());
      }
      d.Dichtheit = false;
      d.Standsicherheit = false;
      d.Betriebssicherheit = true;
      // The unit is set to MILIMETER, but the class still does not depend on d.Q1.
      d.Q1MeasureUnit = MeasureUnit.MILIMETER;
      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
  }
}
