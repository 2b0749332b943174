namespace CadPlugin.RenlaTro.SewageElements {
    /// <summary>
    /// A placeholder shaft. Its diameters are fixed at 1 mm and 0.5 mm, and any value assigned to
    /// them is ignored.
    /// </summary>
    public class FakeShaft : Shaft {
        public override double Diameter { get => 1 * 0.001; set { } }
        public override double DiameterCover { get => 0.5*1d / 1000; set { } }
        public FakeShaft() {
        }

        public FakeShaft(Shaft s) : base(s) {

        }
    }
}
