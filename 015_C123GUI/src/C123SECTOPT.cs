using System.Windows.Forms;
using Interop.C123YardXRXLib;
using Microsoft.Win32;

namespace C123GUI
{
    /// <summary>
    /// What the section dialogs reach the drawing through: the C123Yard module's COM objects for
    /// the active section and its terrain, table row, area and property (they share the module's
    /// active objects), the drawing, the application and the axis data; whether the active
    /// section is a longitudinal (LSect) or a cross section (QSect); the dialogs' settings; the
    /// number formats.
    /// </summary>
    public class C123SECTOPT
    {
        public const string StationFormat = "#0.000";
        public const string CoordFormat = "#0.000";
        public const string CurveFormat = "#0.000";
        public const string OffsetFormat = "#0.000";
        public const string ScaleFactorFormat = "#0.00";

        public I123Sect ISect = new Co123SectClass();
        public I123SectTerrain ITerr = new Co123SectTerrainClass();
        public I123SectTableRow IRow = new Co123SectTableRowClass();
        public I123QSectArea IArea = new Co123QSectAreaClass();
        public I123SectProp IProp = new Co123SectPropClass();
        public I123Dwg IDwg = new CoDwgClass();
        public I123App IApp = new Co123AppClass();
        public I123AxisData IAxData = new Co123AxisDataClass();
        public C123Defaults Defaults = new C123Defaults();
        public bool IsLSect;
        public bool IsQSect;

        /// <summary>Options for the drawing's active section (type 1: longitudinal, 0: cross section).</summary>
        public C123SECTOPT()
        {
            short index;
            int type;
            ISect.GetCurrentSectInfo(out index, out type);
            IsLSect = type == 1;
            IsQSect = type == 0;
        }

        /// <summary>Help on the section options: topic 100 for longitudinal, 101 for cross sections.</summary>
        public void CallHelp()
        {
            IApp.CallHelp((short)(IsLSect ? 100 : 101));
        }
    }

    /// <summary>The dialogs' settings in the current user's registry (0 when not stored yet).</summary>
    public class C123Defaults
    {
        public string Key = @"Software\talnorio\C123GUI";

        public int Int(ref string name)
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(Key))
            {
                object o = k == null ? null : k.GetValue(name);
                return o is int ? (int)o : 0;
            }
        }

        public void SetRegInteger(ref string name, int value)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Key))
                k.SetValue(name, value);
        }
    }

    /// <summary>A combo box that can look enabled while the user cannot change it (Enabled2 false).</summary>
    public class C123ComboBox : ComboBox
    {
        private bool _bEnabled2 = true;

        public bool Enabled2
        {
            get { return _bEnabled2; }
            set
            {
                _bEnabled2 = value;
                BackColor = value ? System.Drawing.SystemColors.Window : System.Drawing.SystemColors.Control;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!_bEnabled2) e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnDropDown(System.EventArgs e)
        {
            if (!_bEnabled2) DroppedDown = false;
            base.OnDropDown(e);
        }
    }

    /// <summary>Colours of the dialogs' drawings (AutoCAD colour numbers 1-9).</summary>
    public static class DEF
    {
        public static System.Drawing.Color GetColor(int iColor)
        {
            switch (iColor)
            {
                case 1: return System.Drawing.Color.Red;
                case 2: return System.Drawing.Color.Yellow;
                case 3: return System.Drawing.Color.Lime;
                case 4: return System.Drawing.Color.Cyan;
                case 5: return System.Drawing.Color.Blue;
                case 6: return System.Drawing.Color.Magenta;
                case 7: return System.Drawing.Color.White;
                case 8: return System.Drawing.Color.Gray;
                default: return System.Drawing.Color.Black;
            }
        }
    }

    /// <summary>Reads the stations and level lines of a DA66 file (*.066) the user chooses.</summary>
    public class Load066
    {
        /// <summary>The file's stations; null when no file is chosen.</summary>
        public System.Collections.Generic.List<Item> d()
        {
            using (var dlg = new OpenFileDialog { Filter = "DA66 Dateien|*.066|Alle Dateien|*.*" })
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return null;
                var result = new System.Collections.Generic.List<Item>();
                foreach (Format066Holder.Axis066 axis in Format066Holder.File066.LoadFile(dlg.FileName).GetAllAxes())
                    foreach (Format066Holder.Station066 s in axis.GetStations())
                        result.Add(new Item { Station = s.Distance, Levellines = s.GetLevels() });
                return result;
            }
        }

        public class Item
        {
            public double Station;
            public System.Collections.Generic.List<Format066Holder.Level066> Levellines;
        }
    }
}
