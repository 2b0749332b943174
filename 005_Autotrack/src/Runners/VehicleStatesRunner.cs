/*
 * Plays back a vehicle's recorded states for a bindable view. Setting CurrentStateIndex clamps the
 * index, applies that state to the vehicle and redraws the vehicle. Setting IsRunning to true
 * starts a loop that, about ten times a second, moves the index by a number of states derived from
 * RunSpeed, carrying fractional steps between ticks. RunSpeed's sign sets the direction, and the
 * loop sets it to zero at either end. TotalStates is a cached count that changes only when
 * RefreshStates is called.
 */
using Autotrack.Helpers;
using Autotrack.Models.Drawing;
using Autotrack.Models.VehicleModels;
using Ninject;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Autotrack.Runners
{
    public class VehicleStatesRunner : Notify
    {
        private double runSpeed;
        private bool isRunning;
        private int totalStates;
        private int currentState;
        private Task runner;
        private DrawManager drawer;

        public VehicleStatesRunner(ComplexVehicle vehicle)
        {
            Vehicle = vehicle;
            // -1 means no state is selected; restoreState ignores it, so the vehicle is left as it
            // is.
            currentState = -1;
            this.drawer = myPlugin.DI.Get<DrawManager>();
        }

        public ComplexVehicle Vehicle { get; }

        public int CurrentStateIndex
        {
            get => currentState;
            set
            {
                currentState = value;

                // The range is -1 to TotalStates - 1. With zero states the upper bound is -1, so
                // any value becomes -1.
                if (currentState < -1) currentState = -1;
                if (currentState > TotalStates - 1) currentState = TotalStates - 1;

                restoreState(currentState);

                OnPropertyChanged();
            }
        }

        public int TotalStates {
            get => totalStates;
        }

        public int LastStateIndex
        {
            get => TotalStates - 1;
        }

        public bool IsRunning {
            get => isRunning; 
            set 
            {
                isRunning = value;
                if (isRunning)
                {
                    // Each assignment of true starts a new loop; setting false lets running loops
                    // end at their next check of isRunning.
                    runner = new Task(TaskRunner);
                    runner.Start();
                }

                OnPropertyChanged();
            }
        }

        public double RunSpeed
        {
            get => runSpeed;
            set
            {
                runSpeed = value;
                // The step counts are updated at once, so a running loop picks up the new speed on
                // its next tick.
                parameters.UpdateRunSpeed(value);
                OnPropertyChanged();
            }
        }

        private class RunParameters
        {
            public readonly int DrawsPerSecond = 10;

            public int StepsPerDraw
            {
                get;
                set;
            }
            public double StepsPerDrawRemaining
            {
                get;
                set;
            }

            public int DelayMS
            {
                get => 1000 / DrawsPerSecond;
            }

            public void UpdateRunSpeed(double runSpeed)
            {
                // The result equals |runSpeed| states per tick. Example: 2.5 gives StepsPerDraw 2
                // and a 0.5 remainder.
                double calc = (Math.Abs(runSpeed) / DrawsPerSecond) * 10;
                StepsPerDraw = (int)calc;
                StepsPerDrawRemaining = calc - StepsPerDraw;
                // Tiny floating-point leftovers are cut to zero so they do not build up into extra
                // steps.
                if (StepsPerDrawRemaining < 0.00001) StepsPerDrawRemaining = 0.0;
            }
        }

        private RunParameters parameters = new RunParameters();

        private async void TaskRunner()
        {
            parameters.UpdateRunSpeed(this.RunSpeed);
            double remaining = 0.0;
            // 95 ms, 5 ms shorter than DelayMS.
            int delayMS = 1000 / parameters.DrawsPerSecond - 5;

            while(isRunning)
            {
                int stepsToMove = parameters.StepsPerDraw;
                remaining += parameters.StepsPerDrawRemaining;

                int stepsLimit = parameters.StepsPerDraw;
                if (stepsLimit == 0) stepsLimit = 1;

                // Example: at RunSpeed 0.5, StepsPerDraw is 0, the limit is 1, and the carry grows
                // 0.5, 1.0, 1.5. On the third tick one state is moved and 0.5 carries over.
                if (remaining > 1.0)
                {
                    // The carry is spent only in whole multiples of StepsPerDraw. At 2.5 it
                    // reaches 2.0 on the fourth tick, which adds one step and resets the carry to
                    // 0.
                    int steps = (int)Math.Abs(remaining/stepsLimit);
                    stepsToMove += steps;
                    remaining -= steps*stepsLimit;
                }

                // The setter clamps the index, restores the state and redraws, once per tick and
                // not once per state.
                if (stepsToMove > 0) CurrentStateIndex += Math.Sign(runSpeed) * stepsToMove;
                if((runSpeed < 0 && CurrentStateIndex <= 0) || (runSpeed > 0 && CurrentStateIndex >= LastStateIndex))
                {
                    // Reaching an end stops movement, but the loop keeps running until IsRunning
                    // is set to false.
                    RunSpeed = 0.0;
                }

                await Task.Delay(delayMS);
            }
        }

        public void MoveToStart()
        {
            // Only MoveToStart checks for an empty list; MoveToEnd relies on the setter's clamp,
            // which gives -1.
            if (TotalStates == 0) return;
            CurrentStateIndex = 0;
        }

        public void MoveToEnd()
        {
            CurrentStateIndex = TotalStates - 1;
        }

        public void RefreshStates()
        {
            // Must be called after the vehicle's states change; otherwise clamping uses a stale
            // count.
            totalStates = Vehicle.StateManager.Count;
            OnPropertyChanged(nameof(TotalStates));
            OnPropertyChanged(nameof(LastStateIndex));
        }

        private void restoreState(int index = -1)
        {
            // The live state count is checked as well, so a stale TotalStates cannot index past
            // the list.
            if (Vehicle.StateManager.Count == 0) return;
            if (Vehicle.StateManager.Count <= index) return;
            if (index < 0) return;

            var state = Vehicle.StateManager[index];
            Vehicle.SetState(state);
            // Only the vehicle parts are redrawn, not the other drawings.
            drawer.Draw(Vehicle, DrawParts.Vehicle);
        }
    }
}
