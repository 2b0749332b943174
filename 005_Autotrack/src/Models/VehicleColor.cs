using System.Drawing;

namespace Autotrack.Models
{
    /// <summary>
    /// Outline colour and hatch colour of a vehicle; each unit of a combination gets a somewhat
    /// lighter hatch than the one in front of it.
    /// </summary>
    public class VehicleColor
    {
        public Color ChasisColor { get; }
        public Color HatchColor { get; }

        public VehicleColor(Color chasisColor, Color hatchColor)
        {
            ChasisColor = chasisColor;
            HatchColor = hatchColor;
        }

        public Color GetForVehicleIndex(int vehicleIndex, int totalVehicles)
        {
            if (totalVehicles <= 1)
                return HatchColor;
            double f = 0.5 * vehicleIndex / (totalVehicles - 1);
            int mix(int c) => (int)(c + (255 - c) * f);
            return Color.FromArgb(mix(HatchColor.R), mix(HatchColor.G), mix(HatchColor.B));
        }
    }
}
