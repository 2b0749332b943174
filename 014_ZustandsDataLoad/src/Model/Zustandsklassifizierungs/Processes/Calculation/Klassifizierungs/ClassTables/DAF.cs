using System.Drawing;

namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes.Calculation.Klassifizierungs.ClassTables
{
    /// <summary>
    /// Oberflächenschaden
    /// </summary>
    public class DAF : BaseClassTable
    {
        public override string GetDescription()
        {
            return "DAF – Oberflächenschaden";
        }

        public override Image GetImage()
        {
            return Properties.Resources.DAF;
        }

        /// <summary>
        /// Guards the one-time registration, which later calls skip.
        /// </summary>
        bool initialized = false;

        public override int CalculateClass(Damage d, FeatureTested f)
        {
            if (!initialized)
            {
                initialized = true;

                // Every first code except B lists A to E and Z as second codes; only the classes
                // differ between the rows.
                addHandler(new string[] { "A" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.A1());

                // This row lists only A, E and Z as second codes. First code B with a second code
                // of B, C or D is therefore not covered by any entry.
                addHandler(new string[] { "B" }, new string[] { "A", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.B1());

                addHandler(new string[] { "C" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.C1());

                // Standsicherheit classes rise from D to E (3, 4) and again from G to H (3, 4),
                // with F dropping back to 2.
                addHandler(new string[] { "D" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.D1());

                addHandler(new string[] { "E" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.E1());

                addHandler(new string[] { "F" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.F1());

                addHandler(new string[] { "G" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.G1());

                addHandler(new string[] { "H" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.H1());

                addHandler(new string[] { "I" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "C", "D", "E", "F", "H" },
                    FeatureTested.Dichtheit, new DAF.I1());

                addHandler(new string[] { "I" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "I", "J" },
                    FeatureTested.Dichtheit, new DAF.I2());

                addHandler(new string[] { "I" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.I3());

                addHandler(new string[] { "K" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "I", "J" },
                    FeatureTested.Betriebssicherheit, new DAF.K1());

                // Unlike I, the Z Dichtheit entry covers C to J in one array, so all those third
                // codes give class 2.
                addHandler(new string[] { "Z" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "C", "D", "E", "F", "H", "I", "J" },
                    FeatureTested.Dichtheit, new DAF.Z1());

                addHandler(new string[] { "Z" }, new string[] { "A", "B", "C", "D", "E", "Z" }, new string[] { "B", "C", "D", "E", "F" },
                    FeatureTested.Standsicherheit, new DAF.Z2());
            }

            // All three flags are written on each call regardless of f.
            d.Dichtheit = true;
            d.Standsicherheit = true;
            d.Betriebssicherheit = true;

            // Every classifier here returns a constant, so Q1 has no effect on the result.
            d.Q1MeasureUnit = MeasureUnit.NONE;

            return GetHandler(f, new string[] { d.Ch1, d.Ch2 }).CalculateTheClass(d.Q1);
        }


        private class A1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 1;
            }


        }

        private class B1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }

        private class C1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }

        private class D1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class E1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }


        }

        private class F1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }

        private class G1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class H1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }


        }

        private class I1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 4;
            }


        }

        private class I2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 5;
            }


        }

        private class I3 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 3;
            }


        }

        private class K1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }

        private class Z1 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }

        private class Z2 : IClassifier
        {
            public int CalculateTheClass(double x)
            {
                return 2;
            }


        }
    }
}
