using FileConverter.Services.DA40.Models.Loaders.Core;
using FileConverter.Models.DA40;
using FileConverter.Models.LandXML;

namespace FileConverter.Services.Converters.LandXML_DA40.Loaders
{
    class DA40ArcWrite : DA40Write
    {
        public override bool IsMySection(DA40Section section)
        {
            // Selects arc sections for this writer.
            return section is DA40Curve;
        }

        protected override void FillInternal(DA40Section section)
        {
            DA40Curve curve = (DA40Curve)section;
            // Turning direction is encoded in the radius sign, as DA40ArcRead reads it: clockwise
            // gives a positive radius, counter-clockwise a negative one. For example, a
            // counter-clockwise radius of 250 is written as -250.
            double sign = curve.Rotation == Rotation.Clockwise ? 1 : -1;
            this.Buffer.Radius = sign * curve.Radius;
        }

        /// <summary>
        /// The end record carries the same signed radius as the start, since an arc's radius is
        /// constant.
        /// </summary>
        protected override void FillEndInternal(DA40Section section)
        {
            DA40Curve curve = (DA40Curve)section;
            double sign = curve.Rotation == Rotation.Clockwise ? 1 : -1;
            this.Buffer.Radius = sign * curve.Radius;
        }
    }
}
