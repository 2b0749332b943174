using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Runners.MouseFollowRunners
{
    /// <summary>
    /// This interface is used in the Temporary vehicle while doing prediction.
    /// This interface represents an object, which returns its position. The position
    /// can be changed with every step so the vehicle can know how far it has moved in
    /// this multistep.
    /// </summary>
    public interface ITemporaryMoveLimiter
    {
        /// <summary>
        /// Called before each multistep
        /// </summary>
        void StartMove();

        /// <summary>
        /// returns boolean of weahter the movement should be finished, because some of the
        /// measured things have finished.
        /// </summary>
        bool PerformStep(double step);
    }
}
