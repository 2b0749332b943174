namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
  public class DAK : BaseClassTable
  {
    private bool initialized = false;
    public override string GetDescription()
    {
      return "DAK – Feststellung der Innenauskleidung";
    }

    public override System.Drawing.Image GetImage()
    {
      return ZustandsDataLoad.Properties.Resources.DAK;
    }

    public override int CalculateClass(Damage d, FeatureTested f)
    {
      // Registration happens on the first call only, and the entries stay on this instance for all
      // later calls.
      if (!this.initialized)
      {
        this.initialized = true;
        this.addHandler(new string[1]{ "A" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Betriebssicherheit, new DAK.A1());
        this.addHandler(new string[1]{ "A" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Betriebssicherheit, new DAK.A2());
        this.addHandler(new string[1]{ "B" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Dichtheit, new DAK.B1());
        this.addHandler(new string[1]{ "C" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAK.C1());
        this.addHandler(new string[1]{ "C" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAK.C2());
        this.addHandler(new string[1]{ "C" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Betriebssicherheit, new DAK.C3());
        this.addHandler(new string[1]{ "D" }, new string[4]{ "A", "B", "C", "D" }, new string[2]{ "I", "J" }, FeatureTested.Betriebssicherheit, new DAK.D1());
        this.addHandler(new string[1]{ "D" }, new string[1]{ "C" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Standsicherheit, new DAK.D2());
        this.addHandler(new string[1]{ "D" }, new string[1]{ "C" }, new string[2]{ "I", "J" }, FeatureTested.Betriebssicherheit, new DAK.D3());
        this.addHandler(new string[1]{ "E" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Standsicherheit, new DAK.E1());
        this.addHandler(new string[1]{ "E" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Betriebssicherheit, new DAK.E2());
        this.addHandler(new string[1]{ "E" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Betriebssicherheit, new DAK.E3());
        this.addHandler(new string[1]{ "F" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Standsicherheit, new DAK.F1());
        this.addHandler(new string[1]{ "G" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Betriebssicherheit, new DAK.G1());
        this.addHandler(new string[1]{ "H" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Betriebssicherheit, new DAK.H1());
        this.addHandler(new string[1]{ "I" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAK.I1());
        this.addHandler(new string[1]{ "I" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAK.I2());
        this.addHandler(new string[1]{ "J" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAK.J1());
        this.addHandler(new string[1]{ "J" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAK.J2());
        this.addHandler(new string[1]{ "K" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAK.K1());
        this.addHandler(new string[1]{ "K" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAK.K2());
        this.addHandler(new string[1]{ "L" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAK.L1());
        this.addHandler(new string[1]{ "L" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAK.L2());
        this.addHandler(new string[1]{ "L" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Standsicherheit, new DAK.L3());
        this.addHandler(new string[1]{ "M" }, new string[1]{ "" }, new string[5]{ "C", "D", "E", "F", "H" }, FeatureTested.Dichtheit, new DAK.M1());
        this.addHandler(new string[1]{ "M" }, new string[1]{ "" }, new string[2]{ "I", "J" }, FeatureTested.Dichtheit, new DAK.M2());
        this.addHandler(new string[1]{ "N" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Dichtheit, new DAK.N1());
        // Ch1 Z has one class-2 entry per feature, each covering all seven third codes used in
        // this table.
        this.addHandler(new string[1]{ "Z" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Dichtheit, new DAK.Z1());
        this.addHandler(new string[1]{ "Z" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Standsicherheit, new DAK.Z2());
        this.addHandler(new string[1]{ "Z" }, new string[1]{ "" }, new string[7]{ "C", "D", "E", "F", "H", "I", "J" }, FeatureTested.Betriebssicherheit, new DAK.Z3());
      }
      // All three feature flags are set for every DAK damage, unlike DAH, DAI, DAJ and DAL.
      d.Dichtheit = true;
      d.Standsicherheit = true;
      d.Betriebssicherheit = true;
      d.Q1MeasureUnit = MeasureUnit.NONE;
      if (d.Ch1 == "A" || d.Ch1 == "D" || d.Ch1 == "E")
        d.Q1MeasureUnit = MeasureUnit.PERCENT;
      if (d.Ch1 == "F" || d.Ch1 == "I" || d.Ch1 == "J")
        d.Q1MeasureUnit = MeasureUnit.MILIMETER;
      // The lookup uses the requested feature and the Ch1/Ch2 pair. Q1 is handed to the handler,
      // which either grades it or ignores it.
      return this.GetHandler(f, new string[2]{ d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
    }

    /// <summary>
    /// Grades Q1 in steps of ten: below 10 is class 1, below 20 class 2, below 30 class 3, below 40
    /// class 4, and anything else class 5. For example, 25 fails the first two tests and passes the
    /// test against 30, giving 3.
    /// </summary>
    private class A1 : IClassifier
    {
      public int CalculateTheClass(double x)
      {
        if (DoubleComparator.LessThan(x, 10.0))
          return 1;
        if (DoubleComparator.LessThan(x, 20.0))
          return 2;
        if (DoubleComparator.LessThan(x, 30.0))
          return 3;
        // Reaching this line means x is not below 30. Values still below 40 get class 4, and the
        // rest get class 5.
        return !DoubleComparator.LessThan(x, 40.0) ? 5 : 4;
      }
    }

    /// <summary>
    /// Stricter bands: below 5 is class 1, below 20 class 2, below 35 class 3, below 50 class 4,
    /// otherwise 5. So a Q1 of 8 gives class 2 here but class 1 under A1.
    /// </summary>
    private class A2 : IClassifier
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

    /// <summary>
    /// Fixed-class handlers like this one ignore Q1 entirely; the class depends only on which entry
    /// GetHandler selects.
    /// </summary>
    private class B1 : IClassifier
    {
      public int CalculateTheClass(double x) => 1;
    }

    private class C1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class C2 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class C3 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class D1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class D2 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class D3 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class E1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    /// <summary>
    /// Same bands as A1, applied to Ch1 E under Betriebssicherheit for third codes C–H. For
    /// example, 45 gives class 5.
    /// </summary>
    private class E2 : IClassifier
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

    private class E3 : IClassifier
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
      public int CalculateTheClass(double x) => 2;
    }

    private class G1 : IClassifier
    {
      public int CalculateTheClass(double x) => 1;
    }

    private class H1 : IClassifier
    {
      public int CalculateTheClass(double x) => 1;
    }

    private class I1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class I2 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class J1 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class J2 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class K1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class K2 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class L1 : IClassifier
    {
      public int CalculateTheClass(double x) => 1;
    }

    private class L2 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class L3 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class M1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class M2 : IClassifier
    {
      public int CalculateTheClass(double x) => 3;
    }

    private class N1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    /// <summary>
    /// Z1 to Z3 all return 2. Each is registered for a different feature.
    /// </summary>
    private class Z1 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class Z2 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }

    private class Z3 : IClassifier
    {
      public int CalculateTheClass(double x) => 2;
    }
  }
}
