/*
 * Returns Cut when the referent side is also the higher side, and Fill otherwise.
 */
using SlopeMarker.Markings.Models;

namespace SlopeMarker.Markings.Services
{
    class CutFillService
    {
        public static CutFill Get(PathSectionSide referentSide, PathSectionSide higherSide)
        {
            if (referentSide == higherSide)
                return CutFill.Cut;

            return CutFill.Fill;
        }
    }
}
