/*
 * Re-exports the damage class colors of ZustandsDataLoad.DamageClassColors under the Inventory.CAD
 * namespace and maps a class value to its color. Each property forwards to the property of the
 * same name there, and GetColor picks one of them with a switch.
 */
using System.Drawing;
using ZustandsDataLoad;

namespace Inventory.CAD
{
    public class DamageClassColors
    {
        public static Color DamageClassNotSet
        {
            get { return ZustandsDataLoad.DamageClassColors.DamageClassNotSet; }
        }
        public static Color DamageClass0
        {
            get { return ZustandsDataLoad.DamageClassColors.DamageClass0; }
        }
        public static Color DamageClass1
        {
            get { return ZustandsDataLoad.DamageClassColors.DamageClass1; }
        }
        public static Color DamageClass2
        {
            get { return ZustandsDataLoad.DamageClassColors.DamageClass2; }
        }
        public static Color DamageClass3
        {
            get { return ZustandsDataLoad.DamageClassColors.DamageClass3; }
        }
        public static Color DamageClass4
        {
            get { return ZustandsDataLoad.DamageClassColors.DamageClass4; }
        }
        public static Color DamageClass5
        {
            get { return ZustandsDataLoad.DamageClassColors.DamageClass5; }
        }

        /// <summary>
        /// Liefert für den angegebenen ZUstandsklassenwert die jeweilige Farbe
        /// </summary>
        /// <param name="index">mögliche Werte sind: -1, 0 .. 5</param>
        public static Color GetColor(int index)
        {
            // Any value below 0 or above 5, the documented -1 included, is logged as an error
            // first, but the call still returns a color rather than failing.
            if ((index < 0) || (index > 5)) MyLog.MyTraceSource.Error("Color " + index.ToString() + " not found!");
            switch (index)
            {
                case 0: return DamageClass0;
                case 1: return DamageClass1;
                case 2: return DamageClass2;
                case 3: return DamageClass3;
                case 4: return DamageClass4;
                case 5: return DamageClass5;
                // Every value outside 0..5 lands here, so -1 or 6 both give DamageClassNotSet.
                default: return DamageClassNotSet;
            }
        }
    }
}
