/*
 * Classifies a rear wheel as fixed, steerable or double.
 */
using System;

namespace Autotrack.WheelCalculations
{
    public enum RearWheelType
    {
        Fixed,
        Steerable,
        Double
    }
}
