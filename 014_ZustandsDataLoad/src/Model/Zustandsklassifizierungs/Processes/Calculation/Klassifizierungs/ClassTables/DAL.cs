/*
 * Classifies a damage of code DAL, flagged for Dichtheit and Betriebssicherheit only. Handlers for
 * Ch1 A to G and Z are registered once, Q1's unit is picked from Ch1, and the handler chosen by
 * feature and Ch1/Ch2 returns the class. Only E1 and E2, the Ch1 E entries under
 * Betriebssicherheit, read Q1; every other handler returns a constant. No entry is registered for
 * Standsicherheit.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAL : BaseClassTable
  {
    private bool initialized = false;
    public override string GetDescription() => "DAL – Schadhafte Reparatur";

    public override System.Drawing.Image GetImage() => ZustandsDataLoad.Properties.Resources.DAL;

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!this.initialized)
      {
        this.initialized = true;
        this.addHandler(new string[1]{ "A" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAL.A1());
        this.addHandler(new string[1]{ "A" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAL.A2());
        this.addHandler(new string[1]{ "B" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Dichtheit, new DAL.B1());
        this.addHandler(new string[1]{ "C" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAL.C1());
        this.addHandler(new string[1]{ "C" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAL.C2());
        this.addHandler(new string[1]{ "D" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAL.D1());
        this.addHandler(new string[1]{ "D" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAL.D2());
        // Ch1 E lists third codes A to H here, wider than the C–H lists elsewhere, and is rated
        // under Betriebssicherheit by Q1 thresholds.
        this.addHandler(new string[1]{ "E" }, new string[1]{ "" }, new string[8]{ "A", "B", "C", "D", "E", "F", "G", "H" }, FeatureTested.Betriebssicherheit, new DAL.E1());
        this.addHandler(new string[1]{ "E" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Betriebssicherheit, new DAL.E2());
        this.addHandler(new string[1]{ "F" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAL.F1());
        this.addHandler(new string[1]{ "F" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAL.F2());
        this.addHandler(new string[1]{ "G" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAL.G1());
        this.addHandler(new string[1]{ "G" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAL.G2());
        // Ch1 Z has one class-2 entry for Dichtheit and one for Betriebssicherheit, both over
        // third codes A to J.
        this.addHandler(new string[1]{ "Z" }, new string[1]{ "" }, new string[10]
        {
          "A",
          "B",
          "C",
          "D",
          "E",
          "F",
          "G",
          "H",
          "I",
          "J"
        }, FeatureTested.Dichtheit, new DAL.Z1());
        this.addHandler(new string[1]{ "Z" }, new string[1]{ "" }, new string[10]
        {
          "A",
          "B",
          "C",
          "D",
          "E",
          "F",
          "G",
          "H",
          "I",
          "J"
        }, FeatureTested.Betriebssicherheit, new DAL.Z2());
      }
      d.Dichtheit = true;
      d.Standsicherheit = false;
      d.Betriebssicherheit = true;
      // Millimetres is the default unit. Ch1 C and E switch it to percent, and D and Z switch it
      // to none, so for any other Ch1, such as A, B, F or G, Q1 stays in millimetres.
      d.Q1MeasureUnit = MeasureUnit.MILIMETER;
      if (d.Ch1 == "C" || d.Ch1 == "E")
        d.Q1MeasureUnit = MeasureUnit.PERCENT;
      if (d.Ch1 == "D" || d.Ch1 == "Z")
        d.Q1MeasureUnit = MeasureUnit.NONE;
      return this.GetHandler(f, new string[2]{ d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
    }

    private class A1 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class A2 : IClassifier
    {
      public int CalculateTheClass(double x) => 4;
    }

    private class B1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class C1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class C2 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class D1 : IClassifier
    {
      public int CalculateTheClass(double x) => 1;
    }

    private class D2 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    /// <summary>
    /// Same bands as DAK's A1. For example, a Q1 of 15 percent is not below 10 but is below 20,
    /// giving class 2; 40 or more gives 5.
    /// </summary>
    private class E1 : IClassifier
    {
      public int CalculateTheClass(double x)
      {
        if (DoubleComparator.LessThan(x, 10.0))
          return 1;
        if (DoubleComparator.LessThan(x, 20.0))
          return 2;
        if (DoubleComparator.LessThan(x, 30.0))
          return 3;
        return !DoubleComparator.LessThan(x, 40.0) ? 5 : 4;
      }
    }

    private class E2 : IClassifier
    {
      public int CalculateTheClass(double x)
      {
        if (DoubleComparator.LessThan(x, 5.0))
          return 1;
        if (DoubleComparator.LessThan(x, 20.0))
          return 2;
        if (DoubleComparator.LessThan(x, 35.0))
          return 3;
        return !DoubleComparator.LessThan(x, 50.0) ? 5 : 4;
      }
    }

    private class F1 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class F2 : IClassifier
    {
      public int CalculateTheClass(double x) => 4;
    }

    private class G1 : IClassifier
    {
      public int CalculateTheClass(double x) => 1;
    }

    private class G2 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    /// <summary>
    /// Both Z entries return 2 and differ only in the feature they are registered for.
    /// </summary>
    private class Z1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class Z2 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }
  }
}
