/*
 * Common base for trailer builders; adds only IsFrontDrawn, which is true unless a derived builder
 * overrides it.
 */
using System;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Standards;
using Autotrack.Models.VehicleBuilders.Builders;
using Autotrack.Models.VehicleModels;
using MyUtilities.Geometry;

namespace Autotrack.Models.VehicleBuilders.Builders
{

    [Serializable]
    public abstract class TrailerBuilderBase : BuilderBase
    {
        public virtual bool IsFrontDrawn => true;
    }
}
