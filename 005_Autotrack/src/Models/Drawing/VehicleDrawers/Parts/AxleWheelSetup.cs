/*
 * Names four axle and wheel arrangements: one front steering setup and three rear ones.
 */
using System.Windows.Media.Media3D;

namespace Autotrack.Models.Drawing.VehicleDrawers.Parts
{
    public enum AxleWheelSetup
    {
        FrontSingleSteer,
        RearSingle,
        RearSingleSteer,
        RearDouble
    }
}
