using System.Drawing;

namespace ZustandsDataLoad.Properties
{
    /// <summary>
    /// The images of the damage-code tables (one per class table), the control-code image and the
    /// logo. The part shipped without them: each is a blank placeholder of the same name.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Each call allocates a new transparent 320x240 bitmap, so two reads never return the same
        /// instance and each holds a GDI+ bitmap until disposed.
        /// </summary>
        static Image Blank() { return new Bitmap(320, 240); }

        /// <summary>
        /// Expression-bodied properties: every read runs Blank() again instead of returning a
        /// cached image. Each name is the resource name as it stands, and code refers to these
        /// names directly, so renaming one breaks its users.
        /// </summary>
        internal static Image BAA_S => Blank();
        internal static Image BAA_W => Blank();
        internal static Image BAB => Blank();
        internal static Image BAC => Blank();
        internal static Image BAD => Blank();
        internal static Image BAE => Blank();
        internal static Image BAF => Blank();
        internal static Image BAG => Blank();
        internal static Image BAH => Blank();
        internal static Image BAI => Blank();
        internal static Image BAJ => Blank();
        internal static Image BAK => Blank();
        internal static Image BAL => Blank();
        internal static Image BAM => Blank();
        internal static Image BAN => Blank();
        internal static Image BAO => Blank();
        internal static Image BAP => Blank();
        internal static Image BBA => Blank();
        internal static Image BBB => Blank();
        internal static Image BBC => Blank();
        internal static Image BBD => Blank();
        internal static Image BBE => Blank();
        internal static Image BBF => Blank();
        internal static Image BBG => Blank();
        internal static Image BDE => Blank();
        internal static Image DAA_S => Blank();
        internal static Image DAA_W => Blank();
        internal static Image DAB => Blank();
        internal static Image DAC => Blank();
        internal static Image DAD => Blank();
        internal static Image DAE => Blank();
        internal static Image DAF => Blank();
        internal static Image DAG => Blank();
        internal static Image DAH => Blank();
        internal static Image DAI => Blank();
        internal static Image DAJ => Blank();
        internal static Image DAK => Blank();
        internal static Image DAL => Blank();
        internal static Image DAM => Blank();
        internal static Image DAN => Blank();
        internal static Image DAO => Blank();
        internal static Image DAP => Blank();
        internal static Image DAQ => Blank();
        internal static Image DAR => Blank();
        internal static Image DBA => Blank();
        internal static Image DBB => Blank();
        internal static Image DBC => Blank();
        internal static Image DBD => Blank();
        internal static Image DBE => Blank();
        internal static Image DBF => Blank();
        internal static Image DBG => Blank();
        internal static Image DCH => Blank();
        internal static Image DCI => Blank();
        internal static Image DCJ => Blank();
        internal static Image DCL => Blank();
        internal static Image DCM => Blank();
        internal static Image DCN => Blank();
        internal static Image DDE => Blank();
        internal static Image _talnorioLogo => Blank();
        internal static Image steuerkodes_inspection => Blank();
    }
}
