using System.Drawing;
using Autotrack.Models;

namespace Autotrack.Config.Global
{
    /// <summary>
    /// Colours of drawn vehicles, marks and tires.
    /// </summary>
    public class ColorSettings
    {
        public VehicleColor Vehicle { get; private set; }
        public VehicleColor Mark { get; private set; }
        public Color TireColor { get; private set; }
        public Color TireHatchColor { get; private set; }

        public ColorSettings()
        {
            Initialize();
        }

        /// <summary>
        /// Back to the default colours.
        /// </summary>
        public void Initialize()
        {
            Vehicle = new VehicleColor(Color.Black, Color.LightGray);
            Mark = new VehicleColor(Color.DarkGray, Color.Gainsboro);
            TireColor = Color.Black;
            TireHatchColor = Color.DimGray;
        }
    }
}
