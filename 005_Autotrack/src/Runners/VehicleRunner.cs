/*
 * Holds the mouse-follow, manual-drive and path runners and tracks which one is current, starting
 * with the path runner. Switch changes the current runner and its type together, and RunCurrent
 * starts whichever is current.
 */
using Autotrack.Runners.ManualRunners;
using Autotrack.Runners.MouseFollowRunners;

namespace Autotrack.Runners
{
    public class VehicleRunner
    {
        public VehicleRunner(MouseFollowRunner mouse, ManualRunner drive, PathRunner path)
        {
            Mouse = mouse;
            Drive = drive;
            Path = path;
            CurrentRunner = path;
        }
        

        public MouseFollowRunner Mouse { get; }
        public ManualRunner Drive { get; }
        public PathRunner Path { get; }

        public IRunner CurrentRunner { get; private set; }
        public RunnerType CurrentRunnerType { get; private set; } = RunnerType.Path;

        public void Switch(RunnerType t)
        {
            // Switching to the current type does nothing; the runner being left is not stopped
            // here.
            if (CurrentRunnerType == t) return;

            switch (t)
            {
                case RunnerType.Mouse:
                    CurrentRunnerType = RunnerType.Mouse;
                    CurrentRunner = Mouse;
                    break;

                case RunnerType.Drive:
                    CurrentRunnerType = RunnerType.Drive;
                    CurrentRunner = Drive;
                    break;

                case RunnerType.Path:
                    CurrentRunnerType = RunnerType.Path;
                    CurrentRunner = Path;
                    break;

                // Any other value leaves both the current runner and its type unchanged.
                default:
                    break;
            }
        }

        public void RunCurrent()
        {
            // The Task from Start is not awaited, so this returns as soon as Start hands back its
            // task.
            CurrentRunner.Start();
        }
    }
}
