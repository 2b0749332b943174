/*
 * Classifies a damage of code DAI. Handlers are registered on the first call only. The damage is
 * flagged as affecting Dichtheit and Betriebssicherheit but not Standsicherheit. The handler found
 * for the feature and the Ch1/Ch2 pair then returns a fixed class. Q1 is passed on, but every
 * handler here ignores it.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAI : BaseClassTable
  {
    private bool initialized = false;
    public override string GetDescription()
    {
      return "DAI – Einragendes Dichtungsmaterial";
    }

    public override System.Drawing.Image GetImage()
    {
      return ZustandsDataLoad.Properties.Resources.DAI;
    }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!this.initialized)
      {
        this.initialized = true;
        this.addHandler(new string[1]{ "A" }, new string[3]{ "A", "B", "C" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAI.A1());
        this.addHandler(new string[1]{ "A" }, new string[3]{ "A", "B", "C" }, new string[2]
        {
          "I",
          "J"
        }, FeatureTested.Dichtheit, new DAI.A2());
        // Ch1 Z is the only entry rated under Betriebssicherheit, and it gives class 1.
        this.addHandler(new string[1]{ "Z" }, new string[1]{ "" }, new string[5]
        {
          "B",
          "C",
          "D",
          "E",
          "F"
        }, FeatureTested.Betriebssicherheit, new DAI.A3());
      }
      d.Dichtheit = true;
      d.Standsicherheit = false;
      d.Betriebssicherheit = true;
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
      public int CalculateTheClass(double x) => 1;
    }
  }
}
