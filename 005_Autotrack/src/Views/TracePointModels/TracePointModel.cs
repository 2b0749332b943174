/*
 * Holds a list of trace points and one selected point, and exposes the selected point's color for
 * binding, both as a whole and as separate R, G and B bytes. Every color write goes through the
 * Color setter. It stores the color and a new SolidColorBrush on the selected point and raises
 * change notices for Color, Brush and all three channels, so bound views stay in step. With no
 * point selected, the getters fall back to black and a null brush.
 */
using Autotrack.Helpers;
using Autotrack.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace Autotrack.Views.TracePointModels
{
    public class TracePointModel : Notify
    {
        private SingleTracePoint selected;
        private ObservableCollection<SingleTracePoint> tracePoints;
        public ObservableCollection<SingleTracePoint> TracePoints
        {
            get => tracePoints;
            set
            {
                tracePoints = value;
                OnPropertyChanged(nameof(TracePoints));
            }
        }
        /// <summary>
        /// Changing the selection also raises notices for Color, R, G, B and Brush, because all of
        /// them read from the selected point.
        /// </summary>
        public SingleTracePoint Selected
        {
            get => selected;
            set
            {
                selected = value;
                OnPropertyChanged(nameof(Selected));
                OnPropertyChanged(nameof(Color));
                OnPropertyChanged(nameof(R));
                OnPropertyChanged(nameof(G));
                OnPropertyChanged(nameof(B));
                OnPropertyChanged(nameof(Brush));
            }
        }
        public Brush Brush { get => selected?.Brush; set { } }
        public Color Color
        {
            get => selected?.Color ?? Colors.Black;
            set
            {
                selected.Color = value;
                selected.Brush = new SolidColorBrush(value);
                OnPropertyChanged(nameof(Color));
                OnPropertyChanged(nameof(Brush));
                OnPropertyChanged(nameof(R));
                OnPropertyChanged(nameof(G));
                OnPropertyChanged(nameof(B));
            }
        }
        /// <summary>
        /// Each channel setter keeps the other two channels of the selected point. For example,
        /// setting R to 255 on color (10, 20, 30) gives (255, 20, 30), and alpha becomes 255
        /// because FromRgb is used.
        /// </summary>
        public byte R
        {
            get => Color.R;
            set
            {
                var c = selected.Color;
                Color = Color.FromRgb(value, c.G, c.B);
                OnPropertyChanged(nameof(R));
            }
        }
        public byte G
        {
            get => Color.G;
            set
            {
                var c = selected.Color;
                Color = Color.FromRgb(c.R, value, c.B);
                OnPropertyChanged(nameof(G));
            }
        }
        public byte B
        {
            get => Color.B;
            set
            {
                var c = selected.Color;
                Color = Color.FromRgb(c.R, c.G, value);
                OnPropertyChanged(nameof(B));
            }
        }
        public TracePointModel()
        {
            TracePoints = new ObservableCollection<SingleTracePoint>();
        }
        /// <summary>
        /// Copies the given points into a fresh collection; null or empty input leaves the
        /// collection empty.
        /// </summary>
        public TracePointModel(IEnumerable<SingleTracePoint> tracePoints = null)
        {
            TracePoints = new ObservableCollection<SingleTracePoint>();
            if (tracePoints != null && tracePoints.Any())
            {
                foreach (var point in tracePoints)
                {
                    TracePoints.Add(point);
                }
            }

        }
        public void Initialize()
        {
            TracePoints.Clear();
        }




    }
}
