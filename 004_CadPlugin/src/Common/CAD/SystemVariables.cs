/*
 * Static access to AutoCAD system variables. The helpers save the OSMODE object snap setting into
 * LastOsnap and apply it back later; LastOsnap holds EndPoint until SaveCurrentOsnap runs.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;

namespace CadPlugin.Common.CAD
{
    public class SystemVariables
    {
        public static Osnap LastOsnap { get; private set; } = Osnap.EndPoint;
        public static void ApplySavedOsnap() => SetOsnap(LastOsnap);
        public static void SaveCurrentOsnap() => LastOsnap = GetOsnap();
        public static void SetOsnap(Osnap os) => Application.SetSystemVariable("OSMODE", (short)os);
        public static Osnap GetOsnap()
        {
            // The unboxing cast requires OSMODE to come back as a boxed short.
            var value = (short)Application.GetSystemVariable("OSMODE");
            var result = Osnap.None;
            // The flags are rebuilt one Osnap member at a time, so bits with no matching member
            // are dropped and a zero-valued member adds nothing.
            foreach (var os in Enum.GetValues(typeof(Osnap)))
            {
                if (((int)os & value) != 0)
                    result |= (Osnap)os;
            }
            return result;
        }
        public static object GetSystemVariable(string name)
        {
            return Application.GetSystemVariable(name);
        }
        public static void SetSystemVariable(string name, object value)
        {

            Application.SetSystemVariable(name, value);
        }
    }
}
