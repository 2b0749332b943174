/*
 * Offers two speed unit choices, MS and Kmh, for expressing speeds.
 */
namespace Autotrack.Models
{
    public enum SpeedUnit
    {
        MS,
        Kmh    
    }
}
