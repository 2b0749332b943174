/*
 * Draws a top-down wheel layout of the bound vehicle on a canvas, with the WheelsDrawerModel as
 * DataContext for the XAML and its data grid. Setting VBuilder pushes the builder into the model.
 * The model's WheelsChanged and RedrawRequest events, Refresh and Loaded all end in DrawWheels,
 * which clears the canvas and rebuilds every shape from the builder's Dimensions. WheelsCalculator
 * gives wheel positions and angles in vehicle units, and a VehicleCoordinateConverter built on
 * each draw maps them to pixels.
 */
using Autotrack.Views.UserControls.WheelDrawerModels;
using MyUtilities.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Autotrack.WheelCalculations;
using Autotrack.Models.VehicleBuilders.Builders;
using MyUtilities.Geometry;
using Autotrack.Views.UserControls.WheelDrawerModels;
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;


namespace Autotrack.Views.UserControls
{
	/// <summary>
	/// Interaktionslogik für WheelsDrawerUserControl.xaml
	/// </summary>
	public partial class WheelsDrawerUserControl : UserControl
	{
		private WheelsDrawerModel model { get; }


		// DependencyProperties
		public static readonly DependencyProperty VBuilderProperty = DependencyProperty.Register(nameof(VBuilder), typeof(IVehicleBuilder), typeof(WheelsDrawerUserControl),
			new PropertyMetadata(builderChanged));
		public IVehicleBuilder VBuilder
		{
			get => (IVehicleBuilder)GetValue(VBuilderProperty);
			set => SetValue(VBuilderProperty, value);
		}
		private static void builderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var builder = (WheelsDrawerUserControl)d;
            // The new value must be a BuilderBase or null; any other IVehicleBuilder makes this
            // cast throw.
            var newBuilder = (BuilderBase)e.NewValue;
			builder.model.UpdateBuilder(newBuilder);
			// The max-steer label shows only for truck builders and is hidden, not collapsed,
			// otherwise, so it keeps its layout space.
			builder.labelMaxSteer.Visibility = newBuilder is TruckBuilderBase ? Visibility.Visible : Visibility.Hidden;
        }


		public WheelsDrawerUserControl()
		{
			InitializeComponent();
			Loaded += WheelsDrawerUserControl_Loaded;
			model = new WheelsDrawerModel();
			DataContext = model;
            model.WheelsChanged += Model_WheelsChanged;
            model.RedrawRequest += Model_Redraw;
        }
		private void Model_Redraw()
		{
			Model_WheelsChanged();
		}
		public void Refresh()
		{
			model.RefreshDimensionsFromBuilder();
			Model_WheelsChanged();
		}
		private void Model_WheelsChanged()
		{
			int frontAxles = model.FrontAxleCount + 1;
			var rearWheels = new List<RearWheelType>();
			foreach(var axle in model.RearAxles)
			{
				// Steerable wins over Double: an axle flagged as both is drawn as steerable, and
				// an axle with neither flag is Fixed.
				var wheelType = RearWheelType.Fixed;
				if(axle.Steerable)
					wheelType = RearWheelType.Steerable;
				else if(axle.Double)
					wheelType = RearWheelType.Double;
				rearWheels.Add(wheelType);
			}
			DrawWheels(frontAxles, rearWheels.ToArray());
        }
		private void WheelsDrawerUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			draw();
		}
		private void draw()
		{
			canvas.Children.Clear();

			// Top Line
			double lineLength = 50;
			Line l = new Line
			{
				X1 = canvas.ActualWidth / 2,
				X2 = canvas.ActualWidth / 2,
				Y1 = 2,
				Y2 = 2 + lineLength
			};
			l.Stroke = Brushes.Black;
			l.StrokeThickness = 1;
			canvas.Children.Add(l);

			// Draws the axles held by the model.
			int count = 1;
			Model_WheelsChanged();
			// Forces a layout pass so the canvas and its new children are measured right away.
			canvas.UpdateLayout();
		}
		private void DrawWheels(int frontAxles, params RearWheelType[] rearAxles)
		{
			canvas.Children.Clear();

			// With no builder, the canvas is left empty.
			if(VBuilder == null) return;
			// Non-trailer builders count as having a front; trailers pass their own IsFrontDrawn
			// flag.
			bool trailerWithFront = (VBuilder as TrailerBuilderBase)?.IsFrontDrawn ?? true;

			Dimensions d = ((BuilderBase)VBuilder).Dimensions;

			double vehicleWidth = d.MaxWidth;
			double vehicleLength = d.GetLength(false, false);
			double lowSideFactor = vehicleLength / vehicleWidth;
			// The width follows the vehicle's aspect ratio at the fixed canvas height, plus 20
			// pixels. A vehicle 2.5 wide and 10 long on a 400-pixel-high canvas gets a width of
			// 400/4 + 20 = 120.
			canvas.Width = (canvas.Height / lowSideFactor) + 20;

			double tireWidth = d.FrontTireLength;
			double tireLength = d.FrontTireWidth;
			// Negative front lengths count as zero. This value is the vehicle y that the converter
			// pins to the top of the canvas.
			double tireOffset = d.FrontLength > 0 ? d.FrontLength : 0;

			var calc = new WheelsCalculator();
			VehicleWheels vehicleWheels = calc.GetWheels(model.MaxSteerDeg, d.FrontAxleWidth, d.RearAxleWidth, vehicleWidth,
				d.WheelBase, d.AckermannWheelbase, tireLength, tireWidth, frontAxles, trailerWithFront, rearAxles);

			var converter = new VehicleCoordinateConverter(canvas.Width, canvas.Height, d.MaxWidth, vehicleLength, new Point2d(0, tireOffset));
			var scale = converter.Scale;

			// draw vehicle
			var r1 = new Rectangle();
			r1.Stroke = Brushes.LightGray;
			r1.StrokeThickness = 1;
			// The pen is 1 pixel thick, so each dash and gap is 0.1*scale pixels, about 0.1
			// vehicle units on screen.
			r1.StrokeDashArray = new DoubleCollection(new double[] { 0.1 * scale, 0.1 * scale });
			r1.Width = d.MaxWidth * scale;
			r1.Height = d.GetTotalLength(false) * scale;
			// The outline's top-left corner is the vehicle point half the width to the left at
			// tireOffset, which lands on the canvas's top edge.
			var pos0 = new Point2d(-d.MaxWidth / 2, tireOffset);
			pos0 = converter.ConvertToDisplay(pos0);
			Canvas.SetLeft(r1, pos0.X);
			Canvas.SetTop(r1, pos0.Y);
			canvas.Children.Add(r1);

			// draw left wheels
			foreach(var w in vehicleWheels.LeftWheels)
			{
				// This rectangle is never added to the canvas; it only supplies the pixel size,
				// rotation and centred position that the tire image copies.
				var r = new Rectangle();
				r.Fill = Brushes.Red;
				r.Width = scale * w.Width;
				r.Height = scale * w.Length;
				r.RenderTransform = new System.Windows.Media.RotateTransform(w.RotationDeg, r.Width / 2, r.Height / 2);
				Point2d pos = w.Position;
				pos = converter.ConvertToDisplay(pos);
				// Wheel positions are wheel centres, so half the size is subtracted to get the
				// top-left corner, and rotation turns about that centre.
				Canvas.SetLeft(r, pos.X - r.Width / 2);
				Canvas.SetTop(r, pos.Y - r.Height / 2);

				var img = new System.Windows.Controls.Image();
				// Each wheel creates its own BitmapImage from the tire.png resource in the
				// Autotrack assembly.
				BitmapImage bm = new BitmapImage(new Uri("pack://application:,,,/Autotrack;component/Images/tire.png"));
				img.Source = bm;
				img.Stretch = System.Windows.Media.Stretch.Fill;
				img.Width = r.Width;
				img.Height = r.Height;
				img.RenderTransform = new System.Windows.Media.RotateTransform(w.RotationDeg, r.Width / 2, r.Height / 2);
				Canvas.SetLeft(img, Canvas.GetLeft(r));
				Canvas.SetTop(img, Canvas.GetTop(r));

				canvas.Children.Add(img);
			}

			// draw right wheels
			foreach(var w in vehicleWheels.RightWheels)
			{
				// Repeats the left-wheel steps for the right side.
				var r = new Rectangle();
				r.Fill = Brushes.Red;
				r.Width = scale * w.Width;
				r.Height = scale * w.Length;
				r.RenderTransform = new System.Windows.Media.RotateTransform(w.RotationDeg, r.Width / 2, r.Height / 2);
				Point2d pos = w.Position;
				pos = converter.ConvertToDisplay(pos);
				Canvas.SetLeft(r, pos.X - r.Width / 2);
				Canvas.SetTop(r, pos.Y - r.Height / 2);

				var img = new System.Windows.Controls.Image();
				BitmapImage bm = new BitmapImage(new Uri("pack://application:,,,/Autotrack;component/Images/tire.png"));
				img.Source = bm;
				img.Stretch = System.Windows.Media.Stretch.Fill;
				img.Width = r.Width;
				img.Height = r.Height;
				img.RenderTransform = new System.Windows.Media.RotateTransform(w.RotationDeg, r.Width / 2, r.Height / 2);
				Canvas.SetLeft(img, Canvas.GetLeft(r));
				Canvas.SetTop(img, Canvas.GetTop(r));

				canvas.Children.Add(img);
			}

			// Draw some lines if applicable
			if(rearAxles.Where(x => x == RearWheelType.Steerable).Any())
			{
				// Draw line for middle axle
				var l = new Line();
				l.Stroke = Brushes.Red;
				l.StrokeThickness = 1;
				var middle = converter.ConvertToDisplay(new Point2d(0, 0));
				var down = converter.ConvertToDisplay(new Point2d(0, -d.AckermannWheelbase));
				l.X1 = middle.X + 5;
				l.Y1 = middle.Y;
				l.X2 = down.X + 5;
				l.Y2 = down.Y;
				canvas.Children.Add(l);
			}

			// draw wheelbase arrow
			var drawWheelBase = new Line();
			drawWheelBase.Stroke = Brushes.Blue;
			drawWheelBase.StrokeThickness = 1;
			// The line runs from its own (0, 0) straight down for the wheelbase in pixels and is
			// placed at the vehicle origin through Canvas.SetLeft and SetTop.
			drawWheelBase.Y2 = d.WheelBase * scale;
			var a = new Point2d();
			a = converter.ConvertToDisplay(a);
			Canvas.SetLeft(drawWheelBase, a.X);
			Canvas.SetTop(drawWheelBase, a.Y);
			canvas.Children.Add(drawWheelBase);

			var label = new Label();
			label.Content = "WB";
			label.Foreground = drawWheelBase.Stroke;
			canvas.Children.Add(label);
			Canvas.SetLeft(label, a.X - 25);
			Canvas.SetTop(label, a.Y + 30);
		}

		private void refresh(object sender, RoutedEventArgs e)
		{
			draw();
		}

		private void rearGotFocus(object sender, RoutedEventArgs e)
		{
			// Combo box cells return before BeginEdit; every other cell enters edit mode as soon
			// as it gets focus.
			if(dataGrid.CurrentCell.Column is DataGridComboBoxColumn) return;
			// If a combobox, then avoid "bugging" edit mode while changing selection with arrows
			// Preferably useful when using a keyboard and changing data in cells
			dataGrid.BeginEdit();
		}
		private void rearUpdated(object sender, DataTransferEventArgs e)
		{
			System.Console.WriteLine("Updated rear");
		}
	}
}
