/*
 * Move limiter that never ends a move: every step returns true.
 */
namespace Autotrack.Runners.MouseFollowRunners
{
    public class UnlimitedTempMove : ITemporaryMoveLimiter
    {
        public void StartMove()
        {
        }
        public bool PerformStep(double step) => true;
    }
}
