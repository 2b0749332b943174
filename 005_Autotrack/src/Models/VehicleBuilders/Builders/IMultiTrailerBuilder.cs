/*
 * Exposes a settable trailer builder that a builder holds as an additional one.
 */
using Autotrack.Models;
using MyUtilities.Geometry;

namespace Autotrack.Models.VehicleBuilders.Builders
{
    public interface IMultiTrailerBuilder
    {
        TrailerBuilderBase AdditionalBuilder { get; set; }
    }
}
