
/*
 * Classifies a damage code judged only for Betriebssicherheit. Its five constant classifiers are
 * registered once, grouped by the first code list. On each call the Damage flags are reset, the
 * unit of d.Q1 depends on d.Ch1, and the handler chosen by GetHandler returns the class.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAR : BaseClassTable
  {
    bool initialized = false;

    public override string GetDescription() { return "DAR – Schäden an Abdeckung und Rahmen"; }

    public override System.Drawing.Image GetImage() { return Properties.Resources.DAR; }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      if (!initialized)
      {
        initialized = true;

        // Groups: A, C, F give 5; B, E give 2; D gives 4; G, H give 3; Z gives 2. Every row uses
        // the same third code list.
        addHandler(new string[] { "A", "C", "F" }, new string[] { "" },
          new string[] { "A" },
          FeatureTested.Betriebssicherheit, new A1());
        addHandler(new string[] { "B", "E" }, new string[] { "" },
          new string[] { "A" },
          FeatureTested.Betriebssicherheit, new B1());
        addHandler(new string[] { "D" }, new string[] { "" },
          new string[] { "A" },
          FeatureTested.Betriebssicherheit, new D1());
        addHandler(new string[] { "G", "H" }, new string[] { "" },
          new string[] { "A" },
          FeatureTested.Betriebssicherheit, new G1());
        addHandler(new string[] { "Z" }, new string[] { "" },
          new string[] { "A" },
          FeatureTested.Betriebssicherheit, new Z1());
      }

      d.Dichtheit = false;
      d.Standsicherheit = false;
      d.Betriebssicherheit = true;
      d.Q1MeasureUnit = MeasureUnit.NONE;
      // Only d.Ch1 values "G" and "H" switch the unit to MILIMETER; any other value, including
      // null, keeps NONE. For example, d.Ch1 "G" gets millimetres, and the G1 registration returns
      // 3.
      if (d.Ch1 == "G" || d.Ch1 == "H")
        d.Q1MeasureUnit = MeasureUnit.MILIMETER;

      // The unit assignment above runs before the lookup, so the record carries the right unit
      // even though the constant classifiers never read d.Q1.
      return this.GetHandler(f, d.Ch1, d.Ch2).CalculateTheClass(d.Q1);
    }

    class A1 : IClassifier { public int CalculateTheClass(double x) { return 5; } }
    class B1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
    class D1 : IClassifier { public int CalculateTheClass(double x) { return 4; } }
    class G1 : IClassifier { public int CalculateTheClass(double x) { return 3; } }
    class Z1 : IClassifier { public int CalculateTheClass(double x) { return 2; } }
  }
}
