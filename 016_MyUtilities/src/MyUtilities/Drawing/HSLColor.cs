/*
 * Holds a colour as three float components (hue, saturation and luminance) and treats two values
 * as equal when each component differs by no more than the 0.01 margin passed to
 * DoubleHelper.AreEqual. GetHashCode returns a constant so that it agrees with this tolerant
 * comparison.
 */
using System;
using System.Windows.Media;

namespace MyUtilities.Drawing
{
    public struct HSLColor
    {
        public float Hue { get; set; }
        public float Saturation { get; set; }
        public float Luminance { get; set; }

        public HSLColor(float h, float s, float l)
        {
            Hue = h;
            Saturation = s;
            Luminance = l;
        }

        public override string ToString()
        {
            return String.Format("H={0}, S={1}, L={2}", Hue, Saturation, Luminance);
        }

        public override bool Equals(object obj)
        {
            // Null and every non-HSLColor object compare unequal. Components are checked in order,
            // and the first mismatch returns false.
            if(!(obj is HSLColor))
            {
                return false;
            }
            var otherCol = (HSLColor)obj;
            if(!DoubleHelper.AreEqual(this.Hue, otherCol.Hue, 0.01))
            {
                return false;
            }
            if(!DoubleHelper.AreEqual(this.Saturation, otherCol.Saturation, 0.01))
            {
                return false;
            }
            if(!DoubleHelper.AreEqual(this.Luminance, otherCol.Luminance, 0.01))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Equals uses a tolerance, so any hash built from the components could separate
            // colours that compare equal; a constant hash keeps such colours together.
            return 0;
        }

    }
}
