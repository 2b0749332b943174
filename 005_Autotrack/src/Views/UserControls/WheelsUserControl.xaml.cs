/*
 * Shows the front-axle steering of a ComplexVehicle: a slider sets the steer angle, and the
 * control draws the left, right and middle wheel angles derived from that angle, the wheelbase and
 * the axle width. Initialize must run before any slider or steer event, since the handlers read
 * the vehicle and its dimensions. Slider moves call Steer while holding the vehicle's lock. Steer
 * changes from the vehicle are marshalled to the UI thread, where they update the slider and
 * redraw.
 */
using MyUtilities.Helpers;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Autotrack.Models;
using Autotrack.Models.VehicleModels;
using Ninject;

namespace Autotrack.Views.UserControls
{
	/// <summary>
	/// Interaktionslogik für WheelsUserControl.xaml
	/// </summary>
	public partial class WheelsUserControl : UserControl
	{
		private ThreadManager thread;

		private ComplexVehicle vehicle { get; set; }
		private double axleWidthHalf { get; set; }
		private double wheelbase { get; set; }
        bool steerUpdating = false;

		public WheelsUserControl()
		{
			InitializeComponent();
			thread = myPlugin.DI.Get<ThreadManager>();
		}
		public void Initialize(ComplexVehicle v, bool userSteerAllowed = true)
		{
			vehicle = v;
			slider.IsEnabled = userSteerAllowed;
			axleWidthHalf = vehicle.FrontVehicle.Dimensions.FrontAxleWidth / 2;
			wheelbase = vehicle.FrontVehicle.Dimensions.AckermannWheelbase;

			var d1 = -v.FrontVehicle.Dimensions.MaxSteerAngleDeg;
			d1 = Math.Round(d1, 2);
			slider.Minimum = d1;
			var d2 = v.FrontVehicle.Dimensions.MaxSteerAngleDeg;
			d2 = Math.Round(d2, 2);
			slider.Maximum = d2;
			// The range is plus or minus the maximum steer angle, rounded to two decimals, split
			// into 20 tick intervals.
			slider.TickFrequency = (slider.Maximum - slider.Minimum) / 20;

			vehicle.SteerChanged += Vehicle_SteerChanged;
			vehicle.Steer(vehicle.SteerDeg);
		}
		private void Vehicle_SteerChanged()
		{
			thread.RunOnUiThread(() =>
			{
                // The flag makes SliderChangedAsync ignore the value change this assignment
                // triggers, so the vehicle is not steered again from its own update.
                this.steerUpdating = true;
				slider.Value = vehicle.SteerDeg;
                this.steerUpdating = false;
				RefreshDrawing();
            });
		}

		private static void OnSteerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (WheelsUserControl)d;
			control.slider.Value = control.vehicle.SteerDeg;
			control.RefreshDrawing();
		}
		private async void SliderChangedAsync(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
            if (this.steerUpdating)
                return;
			try
            {
				// The UI thread is not blocked while waiting for the lock, and the finally block
				// releases it even when Steer throws.
				await Task.Run(()=>vehicle.Lock());
                vehicle.Steer(slider.Value);
			}
			finally
            {
				vehicle.Unlock();
			}
			RefreshDrawing();
		}
		private void RefreshDrawing()
		{
			var steerDeg = vehicle.SteerDeg;

			double leftAngleDeg = 0, rightAngleDeg = 0;
			double pivotDistance = GetPivotDistance();
			GetWheelsAngles(pivotDistance, ref leftAngleDeg, ref rightAngleDeg);

			leftTransform.Angle = leftAngleDeg;
			leftWheelDirection.Angle = leftAngleDeg;
			angleLeft.Content = DoubleHelper.ToStringInvariant(leftAngleDeg, 1) + "°";

			rightTransform.Angle = rightAngleDeg;
			rightWheelDirection.Angle = rightAngleDeg;
			angleRight.Content = DoubleHelper.ToStringInvariant(rightAngleDeg, 1) + "°";

			middleWheelDirection.Angle = steerDeg;
			arrowTransform.Angle = steerDeg;
			angleMiddle.Content = DoubleHelper.ToStringInvariant(steerDeg, 1) + "°";
		}
		private void GetWheelsAngles(double pivotDistance, ref double leftAngleDeg, ref double rightAngleDeg)
		{
			if(Math.Abs(vehicle.SteerDeg) < 0.001)
			{
				leftAngleDeg = rightAngleDeg = 0;
			}
			else
			{
				double a2 = pivotDistance - axleWidthHalf;
				double b2 = pivotDistance + axleWidthHalf;

				var leftUp = Math.Atan(wheelbase / a2);
				var rightUp = Math.Atan(wheelbase / b2);

				// The wheel nearer the turning centre turns more. With wheelbase 4, half axle
				// width 1 and 45 degrees, pivotDistance is 4, so atan(4/3) gives 53.1 and
				// atan(4/5) gives 38.7. A positive angle sets left 38.7 and right 53.1; a negative
				// one swaps and negates them to left -53.1 and right -38.7.
				leftAngleDeg = Calculations.RadiansToDegrees(rightUp);
				rightAngleDeg = Calculations.RadiansToDegrees(leftUp);
				if(vehicle.SteerDeg < 0)
				{
					var temp = leftAngleDeg;
					leftAngleDeg = -rightAngleDeg;
					rightAngleDeg = -temp;
				}
			}
		}
		private double GetPivotDistance()
		{
			var a2 = wheelbase;
			var b = Math.Abs(vehicle.SteerDeg);

			var c2 = Calculations.DegreesToRadians(b);
			// Gives wheelbase / tan(|steer|); at 0 degrees this is infinite, which GetWheelsAngles
			// bypasses below 0.001 degrees.
			return a2 / Math.Tan(c2);
		}
	}
}
