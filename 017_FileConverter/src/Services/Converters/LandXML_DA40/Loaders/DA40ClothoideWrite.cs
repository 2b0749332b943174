using FileConverter.Models.DA40;
using FileConverter.Models.LandXML;
using FileConverter.Services.DA40.Models.Loaders.Core;

namespace FileConverter.Services.Converters.LandXML_DA40.Loaders
{
    internal class DA40ClothoideWrite : DA40Write
    {
        public override bool IsMySection(DA40Section section)
        {
            return section is DA40Clothoide;
        }

        /// <summary>
        /// The start record carries the parameter A and the signed start radius. The same sign rule
        /// as for arcs applies: clockwise is positive; A carries the same sign (DA40ClothoideRead
        /// takes the direction from it).
        /// </summary>
        protected override void FillInternal(DA40Section section)
        {
            DA40Clothoide clothoide = (DA40Clothoide)section;
            double sign = clothoide.Rotation == Rotation.Clockwise ? 1 : -1;

            this.Buffer.ClothoideA = sign * clothoide.A;
            this.Buffer.Radius = sign * clothoide.StartRadius;
        }

        /// <summary>
        /// The end record changes only the radius to the signed end radius. A stays from the start
        /// fill.
        /// </summary>
        protected override void FillEndInternal(DA40Section section)
        {
            DA40Clothoide clothoide = (DA40Clothoide)section;
            double sign = clothoide.Rotation == Rotation.Clockwise ? 1 : -1;

            Buffer.Radius = sign * clothoide.EndRadius;
        }
    }
}
