namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAH : BaseClassTable
  {
    private bool initialized = false;
    public override string GetDescription() => "DAH – Schadhafter Anschluss";

    public override System.Drawing.Image GetImage() => ZustandsDataLoad.Properties.Resources.DAH;

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      // Handlers are registered once per instance, and later calls reuse them.
      if (!this.initialized)
      {
        this.initialized = true;
        this.addHandler(new string[3]{ "B", "C", "D" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAH.A1());
        this.addHandler(new string[3]{ "B", "C", "D" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAH.A2());
        this.addHandler(new string[1]{ "Z" }, new string[1]{ "" }, new string[7]
        {
          "C",
          "D",
          "E",
          "F",
          "H",
          "I",
          "J"
        }, FeatureTested.Dichtheit, new DAH.A3());
      }
      d.Dichtheit = true;
      d.Standsicherheit = false;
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
      public int CalculateTheClass(double x) => 3;
    }

    private class A3 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }
  }
}
