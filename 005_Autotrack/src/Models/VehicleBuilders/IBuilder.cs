/*
 * The base builder contract: make a deep copy, and get or set the standard version that applies.
 */
using Autotrack.Models.Standards;

namespace Autotrack.Models.VehicleBuilders
{
    public interface IBuilder
    {
        IBuilder DeepClone();
        StandardVersion Standard { get; set; }
    }
}
