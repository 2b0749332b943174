/*
 * Common base type for truck builders; it adds nothing to BuilderBase.
 */
using System;
using Autotrack.Models.VehicleBuilders.Builders;

namespace Autotrack.Models.VehicleBuilders.Builders
{
    [Serializable]
    public abstract class TruckBuilderBase : BuilderBase
    {
    }
}
