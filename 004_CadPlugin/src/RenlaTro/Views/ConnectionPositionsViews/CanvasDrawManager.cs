/*
 * Draws an interactive cross-section on a WPF canvas: the main element's circle, a draggable angle
 * line to the connection point, the connecting pipe's two edge lines, a flow arrow, a slope label
 * and an outlined ring around the circle. Geometry comes from the CirclePositionCalculator in real
 * units. It is scaled by a CoordinateConverter, flipped in Y and shifted by the canvas centre.
 * Pressing the angle line starts a drag, and left-button mouse moves turn the pointer into a new
 * CurrentAngle. Redraw then removes the elements listed in tempElements and Draw rebuilds them.
 * AngleChanged fires after every draw, and the drag and hover events report state changes to the
 * owner.
 */
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CadPlugin.RenlaTro.Views.ConnectionPositionsViews {
  public class CanvasDrawManager {
    /// <summary>
    /// After every draw this holds the angle of the calculated connection point nearest to the
    /// requested angle, not the raw requested or pointer value.
    /// </summary>
    public double CurrentAngle { get; private set; } = 0;

    private Canvas canvas { get; }
    /// <summary>
    /// Elements added by the latest Draw; Redraw removes exactly these, so an element drawn but not
    /// listed here would stay on the canvas across redraws.
    /// </summary>
    private List<UIElement> tempElements { get; } = new List<UIElement>();

    private CoordinateConverter converter { get; set; }
    private Model.CirclePositionCalculator calc { get; }
    private Rectangle selector { get; set; }
    private Ellipse mainPipe { get; set; }
    /// <summary>
    /// Canvas centre in pixels, set by Draw and used by DrawArrow and the mouse handler to move
    /// between centred Y-up coordinates and canvas coordinates.
    /// </summary>
    private Point2d center;

    public event Action AngleChanged;
    public event Action StartedDragging;
    public event Action StoppedDragging;
    public event Action<bool> AngleLineHoverChanged;
    /// <summary>
    /// True from a press on the angle line until mouse-up or leaving the canvas; mouse moves change
    /// the angle only while it is set.
    /// </summary>
    bool isMoving = false;

    public CanvasDrawManager(Canvas canvas, Model.CirclePositionCalculator calc, double initialAngleDeg) {
      this.canvas = canvas;
      canvas.ClipToBounds = true;
      this.calc = calc;
      CurrentAngle = initialAngleDeg;

      canvas.MouseMove += Canvas_MouseMove;
      // Leaving the canvas hides the selector and ends any drag, because a button release outside
      // the canvas is not reported to it.
      canvas.MouseLeave += (_, __) => { selector.Visibility = Visibility.Hidden; StopMoving(); };
      canvas.MouseEnter += (_, __) => { selector.Visibility = Visibility.Hidden; };
      canvas.MouseUp += (_, __) => { StopMoving(); };
      // Draw creates selector, which the handlers above use, and it runs before any mouse event
      // can reach them.
      Draw();
    }
    /// <summary>
    /// Builds one full frame from canvas.Width, canvas.Height and CurrentAngle; the previous
    /// frame's elements must already be removed, which Redraw does.
    /// </summary>
    void Draw() {

      // The main circle's diameter is 40% of the canvas width, e.g. a 300 px wide canvas gives a
      // 120 px circle.
      double percentCanvas = 0.4; //procent velkosti platna, ktory zaberie hlavne potrubie

      double cw = canvas.Width;
      double ch = canvas.Height;
      double canvasScreenSize = cw * percentCanvas;

      //Vypocet stredov platna na platne
      double cw2 = cw / 2;
      double ch2 = ch / 2;
      center = new Point2d(cw2, ch2);

      // Scale is circle pixels over real main diameter: 120 px for a diameter of 0.6 gives 200 px
      // per unit, so a real coordinate of 0.3 becomes 60 px.
      converter = new CoordinateConverter(canvasScreenSize, calc.MainDiameter);

      //Konvertor tak zmensi poziciu napojovacej rury, aby som prihliadalo na zmensenu velkost hlavnej rury
      Model.CalculatedConnectionPoint p = calc.GetConnectionPointClosest(CurrentAngle);

      // Top-left corner of the circle's bounding square so it sits centred, e.g. 300x200 canvas
      // and 120 px circle give left 90 and top 40.
      double topLeft = (cw - canvasScreenSize) / 2;
      double topTop = (ch - canvasScreenSize) / 2;
      //Vypocet stredov Napojovacej rury na platne
      if (mainPipe == null) {
        mainPipe = new Ellipse();
        mainPipe.SetValue(Canvas.TopProperty, topTop);
        mainPipe.SetValue(Canvas.LeftProperty, topLeft);
        mainPipe.StrokeThickness = 1;
        mainPipe.Stroke = Brushes.White;
        mainPipe.Width = canvasScreenSize;
        mainPipe.Height = canvasScreenSize;
      }


      // Rebuilt on every draw; only its position and size are used, to find the ring centre
      // further down.
      Ellipse connectionCircle = new Ellipse();
      topLeft = (cw - canvasScreenSize) / 2;
      topTop = (ch - canvasScreenSize) / 2;
      connectionCircle.SetValue(Canvas.TopProperty, topTop);
      connectionCircle.SetValue(Canvas.LeftProperty, topLeft);
      connectionCircle.StrokeThickness = 1;
      connectionCircle.Stroke = Brushes.Red;
      connectionCircle.Width = canvasScreenSize;
      connectionCircle.Height = canvasScreenSize;

      selector = new Rectangle();
      // Runs from the circle centre to the bottom connection point; real coordinates are scaled
      // and Y is negated because canvas Y grows downward.
      Line angleLine = new Line() {
        StrokeThickness = 1,
        Stroke = Brushes.Gray,
        X1 = 0,
        Y1 = 0,
        X2 = converter.ToCanvasCoordinate(p.BottomConnection.X),
        Y2 = -converter.ToCanvasCoordinate(p.BottomConnection.Y),
      };
      // Shift from centre origin to canvas origin, e.g. real point (0.3, 0) at scale 200 on a
      // 300x200 canvas ends at (210, 100).
      angleLine.X1 += cw2; angleLine.Y1 += ch2;
      angleLine.X2 += cw2; angleLine.Y2 += ch2;

      angleLine.MouseDown += LineAngle_MouseDown;
      angleLine.MouseEnter += (_, __) => { selector.Visibility = Visibility.Visible; };
      angleLine.MouseLeave += (_, __) => { if (!isMoving) selector.Visibility = Visibility.Hidden; };
      angleLine.MouseUp += (_, __) => StopMoving();

      // Same segment, but transparent and 3 px wide, so the 1 px line is easier to hit; it gets
      // the same mouse handlers.
      Line angleLineMargin = new Line() {
        StrokeThickness = 3,
        Stroke = Brushes.Transparent,
        X1 = 0,
        Y1 = 0,
        X2 = converter.ToCanvasCoordinate(p.BottomConnection.X),
        Y2 = -converter.ToCanvasCoordinate(p.BottomConnection.Y),
      };
      angleLineMargin.X1 += cw2; angleLineMargin.Y1 += ch2;
      angleLineMargin.X2 += cw2; angleLineMargin.Y2 += ch2;
      angleLineMargin.MouseDown += LineAngle_MouseDown;
      angleLineMargin.MouseEnter += (_, __) => { selector.Visibility = Visibility.Visible; };
      angleLineMargin.MouseLeave += (_, __) => { if (!isMoving) selector.Visibility = Visibility.Hidden; };
      angleLineMargin.MouseUp += (_, __) => StopMoving();

      // A 4x4 green marker; the -2 margins centre it on the point it is bound to.
      selector.Width = 4;
      selector.Height = 4;
      selector.StrokeThickness = 0.8;
      selector.Stroke = Brushes.LimeGreen;
      selector.Margin = new Thickness(-2, -2, 0, 0);
      selector.Visibility = Visibility.Hidden;      

      // Binding to the angle line's X2 and Y2 keeps the marker on the line's outer end.
      Binding yBinding = new Binding("Y2");
      yBinding.Source = angleLine;
      selector.SetBinding(Canvas.TopProperty, yBinding);

      Binding xBinding = new Binding("X2");
      xBinding.Source = angleLine;
      selector.SetBinding(Canvas.LeftProperty, xBinding);
      // Forwards every visibility change of the marker, so the owner hears about hover start,
      // hover end and the end of a drag, since StopMoving hides it.
      selector.IsVisibleChanged += (_, __) => {
        bool isVisible = (bool)__.NewValue;
        AngleLineHoverChanged?.Invoke(isVisible);
      };

      // Gray edge line of the connecting pipe from TopConnection back to TopStart.
      Line startConnectionLine = new Line() {
        StrokeThickness = 1,
        Stroke = Brushes.Gray,
        X1 = converter.ToCanvasCoordinate(p.TopConnection.X), //Najdene na ploche, prirata sa na ploche 
        Y1 = -converter.ToCanvasCoordinate(p.TopConnection.Y),  //Najdene na ploche, prirata sa na ploche 
        X2 = converter.ToCanvasCoordinate(p.TopStart.X),
        Y2 = -converter.ToCanvasCoordinate(p.TopStart.Y),
      };

      startConnectionLine.X1 += cw2; startConnectionLine.Y1 += ch2;
      startConnectionLine.X2 += cw2; startConnectionLine.Y2 += ch2;

      // Black edge line from BottomConnection back to the calculator's ConnectionStart.
      Line connectionEndLine = new Line() {
        StrokeThickness = 1,
        Stroke = Brushes.Black,
        X1 = converter.ToCanvasCoordinate(p.BottomConnection.X),
        Y1 = -converter.ToCanvasCoordinate(p.BottomConnection.Y),
        X2 = converter.ToCanvasCoordinate(calc.ConnectionStart.X),
        Y2 = -converter.ToCanvasCoordinate(calc.ConnectionStart.Y),
      };

      connectionEndLine.X1 += cw2; connectionEndLine.Y1 += ch2;
      connectionEndLine.X2 += cw2; connectionEndLine.Y2 += ch2;

      // Snaps CurrentAngle to the chosen point; the constructor's first draw raises AngleChanged
      // before anyone can subscribe.
      CurrentAngle = calc.GetAngleDeg(p.BottomConnection);
      AngleChanged?.Invoke();


      Vector2d direction = p.TopStart.GetVectorTo(p.TopConnection);

      Vector2d v2 = calc.ConnectionStart.GetVectorTo(p.BottomConnection);
      // If the top edge is shorter than the bottom edge, the arrow goes at TopConnection moved by
      // the negated Up vector; otherwise it goes at BottomConnection.
      Point2d arrowPosition = direction.Length < v2.Length ? p.TopConnection.Add(p.Up.Negate()) : p.BottomConnection;


      // Passed in real units; DrawArrow does its own conversion to the canvas.
      var arrow = DrawArrow(calc.ConnectionDiameter, arrowPosition, direction);

      TextBlock slopeText = new TextBlock();
      var slope = SewageHelpers.PipeSlope.CreateFromPoints(p.TopStart, p.TopConnection);
      // Formats as percent with two decimals and degrees with one, e.g. 2.5 and 1.43 give "2.50%
      // (1.4°)".
      slopeText.Text = slope.SlopePercent.ToString("0.00") + "% (" + slope.AngleDeg.ToString("0.0") + "°)";
      slopeText.Padding = new Thickness(15, 1, 1, 1);
      slopeText.FontSize = 7;
      // The rotation direction follows IsLeftSide.
      RotateTransform rotateTransform = new RotateTransform(calc.IsLeftSide ? slope.AngleDeg : -slope.AngleDeg);
      slopeText.RenderTransform = rotateTransform;
      var pos = arrowPosition;
      // Scaled without a Y flip here; the flip is applied when Canvas.Top is set from -pos.Y.
      pos = new Point2d(converter.ToCanvasCoordinate(pos.X), converter.ToCanvasCoordinate(pos.Y));
      if (calc.IsLeftSide) {
        // On the left side the label moves by 15 times the negated Downstream vector, added after
        // scaling, so it is in canvas units.
        pos = pos.Add(p.Downstream.Negate().Multiply(15));
      }
      slopeText.SetValue(Canvas.LeftProperty, pos.X + center.X);
      slopeText.SetValue(Canvas.TopProperty, -pos.Y + center.Y);

      // Quad built from the two edge lines in canvas coordinates, both pushed forward by the
      // longer edge vector plus one unit length; it is only used as a shape to cut from the ring.
      Polygon overlay = new Polygon();
      overlay.Stroke = System.Windows.Media.Brushes.Yellow;
      overlay.StrokeThickness = 2;
      Point2d start = new Point2d(connectionEndLine.X2, connectionEndLine.Y2);
      Point2d end = new Point2d(connectionEndLine.X1, connectionEndLine.Y1);
      Point2d start2 = new Point2d(startConnectionLine.X2, startConnectionLine.Y2);
      Point2d end2 = new Point2d(startConnectionLine.X1, startConnectionLine.Y1);
      Vector2d v1 = start.GetVectorTo(end); v2 = start2.GetVectorTo(end2);
      if (v1.Length < v2.Length) v1 = v2;
      v1 = v1.Add(v1.GetUnitVector());
      end = start.Add(v1);
      end2 = start2.Add(v1);

      overlay.Points.Add(new System.Windows.Point(end2.X, end2.Y));
      overlay.Points.Add(new System.Windows.Point(end.X, end.Y));
      overlay.Points.Add(new System.Windows.Point(start.X, start.Y));
      overlay.Points.Add(new System.Windows.Point(start2.X, start2.Y));
      // Laying the polygon out without adding it to the canvas gives it a RenderedGeometry for the
      // cut below.
      overlay.Arrange(new Rect(canvas.RenderSize));
      overlay.Measure(canvas.RenderSize);

      Point mainCenter = new System.Windows.Point((double)connectionCircle.GetValue(Canvas.LeftProperty) + connectionCircle.Width / 2, (double)connectionCircle.GetValue(Canvas.TopProperty) + connectionCircle.Height / 2);
      double radius = canvasScreenSize / 2;
      // The outer circle at 1.1 times the radius minus the inner circle gives a band, e.g. 60 to
      // 66 px for a 60 px radius, and removing the quad opens a gap where the pipe meets it.
      EllipseGeometry incircle = new EllipseGeometry(mainCenter, radius * 1.1, radius * 1.1);
      EllipseGeometry exEllipseGeometry = new EllipseGeometry(mainCenter, radius, radius);
      CombinedGeometry cutGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, incircle, exEllipseGeometry);
      cutGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, cutGeometry, overlay.RenderedGeometry);

      var angle2Path = new Path();
      var myPathGeometry = new System.Windows.Media.PathGeometry();
      angle2Path.Stroke = System.Windows.Media.Brushes.PaleVioletRed;
      angle2Path.StrokeThickness = 1;
      angle2Path.Data = cutGeometry;

      // Children are added in this order, so later elements are drawn on top; angleLineMargin
      // comes last and gets hit first.
      tempElements.Add(angleLine); tempElements.Add(startConnectionLine); tempElements.Add(connectionEndLine); tempElements.Add(arrow); tempElements.Add(angle2Path);
      tempElements.Add(slopeText); tempElements.Add(selector);

      tempElements.Add(angleLineMargin);

      foreach (UIElement item in tempElements) canvas.Children.Add(item);
    }

    /// <summary>
    /// Builds an open arrow in real units: the tip is bottomPoint pushed sideways by half the
    /// connection diameter, with two wings and a stem pointing back against direction. For a
    /// diameter of 0.2 the tip moves 0.1, the wings reach 0.08 back and ±0.04 sideways, and the
    /// stem reaches 0.16 back.
    /// </summary>
    Polyline DrawArrow(double connectionDiameter, Point2d bottomPoint, Vector2d direction) {
      Vector2d normalDirection = Matrix2d.CreateRotation(calc.IsLeftSide ? 90 : -90).Transform(direction);
      normalDirection = normalDirection.GetUnitVector();
      normalDirection = normalDirection.Multiply(connectionDiameter / 2);

      Point2d bottom = bottomPoint;
      bottom = bottom.Add(normalDirection);

      double wingsLength = connectionDiameter * 0.4;
      double stripeLength1 = connectionDiameter * 0.4;
      double stripeLength2 = connectionDiameter * 0.4;


      Polyline polyline = new Polyline();
      polyline.StrokeThickness = 1;
      polyline.Stroke = Brushes.Gray;
      polyline.StrokeLineJoin = PenLineJoin.Bevel;
      var points = new List<Point2d>();
      var dd = (direction.Negate()).GetUnitVector();

      var widthWingVector = (dd.Multiply(wingsLength));
      var turnVectorWingUp = Matrix2d.CreateRotation(calc.IsLeftSide ? -90 : 90).Transform(widthWingVector);
      turnVectorWingUp = turnVectorWingUp.GetUnitVector();
      turnVectorWingUp = turnVectorWingUp.Multiply(stripeLength2 / 2);

      var wingUp = bottom.Add(widthWingVector).Add(turnVectorWingUp);
      points.Add(wingUp);
      // The tip is listed twice so one polyline can trace wing, tip, stem, tip and the other wing.
      points.Add(bottom);
      points.Add(bottom.Add((direction.Negate()).GetUnitVector().Multiply(wingsLength + stripeLength1)));
      points.Add(bottom);
      points.Add(bottom.Add(widthWingVector).Add(turnVectorWingUp.Negate()));

      // Same mapping as in Draw: scale, negate Y, then add the canvas centre.
      polyline.Points = new System.Windows.Media.PointCollection(points
          .Select(x => {
            double newX = converter.ToCanvasCoordinate(x.X);
            double newY = -converter.ToCanvasCoordinate(x.Y);
            newX += center.X;
            newY += center.Y;
            return new System.Windows.Point(newX, newY);
          }).ToArray());

      return polyline;
    }

    private void StartMoving() {
      bool wasMovingBefore = isMoving;
      isMoving = true;
      // Raised only on the change from not moving to moving, so repeated presses raise it once.
      if (isMoving != wasMovingBefore) StartedDragging?.Invoke();
    }
    private void StopMoving() {
      bool wasMovingBefore = isMoving;
      isMoving = false;
      // Always hides the marker, but StoppedDragging is raised only on the change from moving to
      // stopped, so a mouse-up followed by a leave raises it once.
      selector.Visibility = Visibility.Hidden;
      if (isMoving != wasMovingBefore) StoppedDragging?.Invoke();
    }
    private void Redraw() {
      // Removes only this manager's elements, then clears the list before Draw refills it.
      foreach (UIElement item in tempElements) canvas.Children.Remove(item);
      tempElements.Clear();
      Draw();
    }

    private object myLock { get; } = new object();
    private Task drawingTask = null;
    /// <summary>
    /// Throttles redraws: the first move starts a 10 ms delay, moves arriving while it exists are
    /// dropped, and after it ends this event's position is used. At most one redraw happens per
    /// delay.
    /// </summary>
    private async void Canvas_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
      if (e.LeftButton != MouseButtonState.Pressed) return;
      bool limitDrawTime = true;
      if (limitDrawTime) {
        int timeSpan = 10;
        bool cancel = false;
        lock (myLock) {
          if (drawingTask == null) drawingTask = Task.Delay(timeSpan);
          else cancel = true; //draw 10ms intervals
        }
        if (cancel) return;
        await drawingTask;
        lock (myLock) drawingTask = null;
      }


      System.Windows.Point position = e.GetPosition(canvas);
      // Converts the pointer to centred Y-up pixels, e.g. (210, 40) on a 300x200 canvas becomes
      // (60, 60); no conversion to real units is done.
      Point2d p = new Point2d(position.X, -position.Y);
      p = p.Add(new Vector2d(-center.X, center.Y));
      // Checked after the delay, so a mouse-up during the wait drops the update.
      if (!isMoving) return;

      double angleDeg = calc.GetAngleDeg(p);
      CurrentAngle = angleDeg;
      Redraw();
    }
    private void LineAngle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
      if (e.LeftButton == MouseButtonState.Pressed) {
        // Only the left button starts a drag, matching the left-button check in the mouse handler.
        StartMoving();
      }
    }
    public void SetNewAngle(double angleDeg) {
      // Draw then replaces this value with the angle of the nearest calculated point and raises
      // AngleChanged.
      CurrentAngle = angleDeg;
      Redraw();
    }
  }
}
