/*
 * Turns a vehicle speed into a step length and a delay between steps. RefreshSpeed starts from the
 * global maximum step, and if the resulting delay is longer than 400 ms it switches to the small
 * minimum step. A stopped vehicle gets a delay of 1.
 */
using Autotrack.Models;
using Ninject;
using System.Windows.Media.Effects;

namespace Autotrack.Runners.ManualRunners
{
    public class TimeManager
    {
        public int RefreshRate { get; set; } = 100; // 10Hz refresh rate
        public int MoveRate { get; set; } = 100;
        public double MoveDistance { get; set; } = 0.1;
        public Speed Speed { get; private set; }

        private GlobalSettings settings { get; }
        private double maxMoveDistance { get => settings.CurrentMaxStep; }
        private double minMoveDistance = .01;

        public TimeManager()
        {
            settings = myPlugin.DI.Get<GlobalSettings>();
        }

        public void RefreshSpeed(Speed newSpeed)
        {
            Speed = newSpeed;
            // Each refresh resets the step to the current global maximum before any reduction.
            MoveDistance = maxMoveDistance;


            if (newSpeed.IsMoving)
            {
                double distance = newSpeed.SpeedMS / MoveDistance;
                // The delay in ms between steps is 1000 * step / speed. Example: 5 m/s with a 0.5
                // m step gives 10 steps per second, so 100 ms.
                double mRate = 1.0 / distance * 1000.0;
                // Example: 0.5 m/s with a 0.5 m step gives 1000 ms, which is over 400 ms. The step
                // then drops to 0.01 m, giving 50 steps per second and a 20 ms delay.
                if (System.Math.Abs(mRate) > 400.0)
                {
                    MoveDistance = minMoveDistance;
                    distance = newSpeed.SpeedMS / MoveDistance;
                    mRate = 1.0 / distance * 1000.0;
                }

                MoveRate = (int)(mRate);
                // Abs keeps the delay positive when the speed is negative, for example when
                // reversing.
                MoveRate = System.Math.Abs(MoveRate);
            }
            else
            {
                MoveRate = 1;
            }
        }
    }
}
