/*
 * Pairs one part's builder with the complex builder that holds it, so a list entry can show the
 * part.
 */
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Views.UserControls
{
    /// <summary>
    /// One entry of the part list of ComplexVehicleUserControl.
    /// </summary>
    public class SingleItemModel
    {
        public ComplexBuilder ComplexBuilder { get; }
        public IVehicleBuilder Builder { get; }
        /// <summary>
        /// Read from the builder on every access, not copied.
        /// </summary>
        public string Name => Builder.Name;

        public SingleItemModel(ComplexBuilder complexBuilder, IVehicleBuilder builder)
        {
            ComplexBuilder = complexBuilder;
            Builder = builder;
        }
    }
}
