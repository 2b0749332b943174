
/*
 * Classifies a damage code for Betriebssicherheit, with one of its two classifiers graded by the
 * value of d.Q1. Both registrations cover first codes C and Z and differ only in the third code
 * list. Each call sets the flags, fixes the unit to MILIMETER, and returns the class of the
 * handler GetHandler selects.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DBC : BaseClassTable
  {
    bool initialized = false;

    public override string GetDescription() { return "DBC – Ablagerungen"; }
    public override System.Drawing.Image GetImage() { return Properties.Resources.DBC; }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!initialized)
      {
        initialized = true;
        // Third-list code H goes to C1, which always returns 2; J goes to C2, which grades d.Q1.
        addHandler(new string[] { "C", "Z" }, new string[] { "" },
          new string[] { "H" },
          FeatureTested.Betriebssicherheit, new C1());
        addHandler(new string[] { "C", "Z" }, new string[] { "" },
          new string[] { "J" },
          FeatureTested.Betriebssicherheit, new C2());
      }

      d.Dichtheit = false;
      d.Standsicherheit = false;
      d.Betriebssicherheit = true;
      d.Q1MeasureUnit = MeasureUnit.MILIMETER;

      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class C1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    /// <summary>
    /// Bands use strict less-than as judged by DoubleComparator.LessThan: below 50 gives 1, below
    /// 100 gives 2, below 300 gives 3, and anything else gives 4. For example, 75 fails the first
    /// test and passes the second, returning 2, while exactly 300 falls through to 4.
    /// </summary>
    class C2 : IClassifier
    {
      public int CalculateTheClass(double x)
      {
        if (DoubleComparator.LessThan(x, 50)) return 1;
        if (DoubleComparator.LessThan(x, 100)) return 2;
        if (DoubleComparator.LessThan(x, 300)) return 3;
        return 4;
      }
    }
  }
}
