using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.RenlaTro.SewageElements {
    /// <summary>
    /// A placeholder shaft. Its diameters are fixed at 1 mm and 0.5 mm, and any value assigned to
    /// them is ignored.
    /// (Called FakeShaft in the older model; the editor's code calls it ConnectionStartShaft and
    /// gives it a kind: where a connection pipe starts.)
    /// </summary>
    public class ConnectionStartShaft : Shaft {
        public override double Diameter { get => 1 * 0.001; set { } }
        public override double DiameterCover { get => 0.5*1d / 1000; set { } }
        public ConnectionStartShaftOptions ShaftKind { get; set; } = ConnectionStartShaftOptions.HR;
        public ConnectionStartShaft() {
        }

        public ConnectionStartShaft(Shaft s) : base(s) {
            if (s is ConnectionStartShaft c)
                ShaftKind = c.ShaftKind;
        }
    }

    /// <summary>
    /// Kinds of connection start shafts: the code stored in the drawing and written on the label
    /// (the codes ConnectionShaftStartLabel has blocks for).
    /// </summary>
    public class ConnectionStartShaftOptions {
        public string Code { get; }
        public string Description { get; }

        private ConnectionStartShaftOptions(string code, string description) {
            Code = code;
            Description = description;
        }

        public static ConnectionStartShaftOptions HR { get; } = new ConnectionStartShaftOptions("HR", "Hausanschluss");

        public static IReadOnlyList<ConnectionStartShaftOptions> Options { get; } = new List<ConnectionStartShaftOptions> {
            new ConnectionStartShaftOptions("AP", "Anschlusspunkt"),
            new ConnectionStartShaftOptions("ER", "Entwässerungsrinne"),
            new ConnectionStartShaftOptions("GA", "Gebäudeanschluss"),
            new ConnectionStartShaftOptions("RR", "Regenfallrohr"),
            new ConnectionStartShaftOptions("SE", "Straßeneinlauf"),
            new ConnectionStartShaftOptions("NN", "Anschlusspunkt"),
            new ConnectionStartShaftOptions("AV", "Versickerungsanlage"),
            new ConnectionStartShaftOptions("RV", "Rohrende verschlossen"),
            new ConnectionStartShaftOptions("EG", "Gebäudeentwässerungspunkt"),
            new ConnectionStartShaftOptions("BA", "Bodenablauf"),
            new ConnectionStartShaftOptions("ZG", "Zu-/Ablauf Gerinne"),
            new ConnectionStartShaftOptions("DR", "Drainage Anfang"),
            new ConnectionStartShaftOptions("GP", "Gerinnepunkt allgemein"),
            HR,
        };
    }
}
