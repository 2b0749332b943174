/*
 * Shows a small dashboard window bound to a WheelModel and raises Mark and SingleStep from its
 * buttons. WheelModel wraps one Vehicle. Its Speed setter writes the speed into the car with
 * SpeedUnit.MS, notifies, and raises SpeedChanged. Angle reads and writes the car's steer angle
 * directly. The car's SteerChanged event is turned into an Angle notification so bindings follow
 * steering changed elsewhere. IsMoving pauses and resumes the car by parking its speed in
 * lastSpeed.
 */
using Autotrack.Models;
using Autotrack.Models.VehicleModels;
using Autotrack.Runners;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Autotrack.Views.DashboardViews
{
    public partial class Dashboard : Window
    {
        public event Action Mark;
        public event Action SingleStep;
        public WheelModel Model { get; }
        public Dashboard(WheelModel model)
        {
            InitializeComponent();
            this.Model = model;
            this.DataContext = model;
        }

        private void mark_Click(object sender, RoutedEventArgs e)
        {
            Mark?.Invoke();
        }

        private void mark_DoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void WheelSlider_ValueChanged(object sender, MouseButtonEventArgs e)
        {
            // Resets steering to zero; the Angle setter writes 0 to the car and raises the
            // notification.
            Model.Angle = 0;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SingleStep?.Invoke();
        }
    }
    public class WheelModel : INotifyPropertyChanged
    {
        public event Action<double> SpeedChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        private double _Speed;

        public double Speed 
        { 
            get => _Speed;
            set
            {
                _Speed = value;
                // The same value is pushed to the car on every set, with no check for an unchanged
                // speed.
                car.Speed = new Speed(value, SpeedUnit.MS);
                OnPropertyChanged();
                SpeedChanged?.Invoke(value);
            }
        }
        private double _Angle = -45;
        public double Angle
        {
            // Returns the car's current angle rather than the stored field, so the value reflects
            // changes made outside this model.
            get => car.SteerAngleDeg;
            set
            {
                _Angle = value;
                car.SteerAngleDeg = value;
                OnPropertyChanged();
            }
        }

        private bool _IsMoving = true;
        private double lastSpeed = 0;
        /// <summary>
        /// Example: Speed 5, then IsMoving false stores lastSpeed 5 and sets Speed 0, then IsMoving
        /// true restores 5. Setting false twice in a row stores 0 the second time, so the next true
        /// restores 0.
        /// </summary>
        public bool IsMoving 
        {
            get => _IsMoving;
            set
            {
                _IsMoving = value;
                if (!_IsMoving)
                {
                    lastSpeed = this.Speed;
                    this.Speed = 0;
                }
                else
                {
                    this.Speed = lastSpeed;
                }
            }
        }

        Vehicle car { get; }

        public WheelModel(Vehicle c)
        {
            this.car = c;
            // Keeps Angle bindings current when the car's steering changes without going through
            // this model.
            this.car.SteerChanged += () => this.OnPropertyChanged(nameof(Angle));
        }

        private void OnPropertyChanged([CallerMemberName]string name = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
