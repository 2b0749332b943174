using System;
using System.Collections.ObjectModel;
using System.Linq;
using Autotrack.Helpers;
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Views.UserControls.WheelDrawerModels
{
    /// <summary>
    /// One rear axle as the wheel editor's grid shows it.
    /// </summary>
    public class RearAxleModel : Notify
    {
        private readonly WheelsDrawerModel owner;
        private bool steerable, isDouble;

        public RearAxleModel(WheelsDrawerModel owner, RearAxleType type)
        {
            this.owner = owner;
            steerable = type == RearAxleType.SingleWheelSteerable;
            isDouble = type == RearAxleType.DoubleWheel;
        }

        public bool Steerable { get => steerable; set { steerable = value; OnPropertyChanged(); owner.ApplyRearAxles(); } }
        public bool Double { get => isDouble; set { isDouble = value; OnPropertyChanged(); owner.ApplyRearAxles(); } }

        public RearAxleType Type => steerable ? RearAxleType.SingleWheelSteerable
            : isDouble ? RearAxleType.DoubleWheel : RearAxleType.SingleWheel;
    }

    /// <summary>
    /// Model of the wheel editor: the axles of the builder in edit; a change goes to the builder
    /// and asks for the drawing to be made again.
    /// </summary>
    public class WheelsDrawerModel : Notify
    {
        private BuilderBase builder;

        public event Action WheelsChanged;
        public event Action RedrawRequest;

        public ObservableCollection<RearAxleModel> RearAxles { get; } = new ObservableCollection<RearAxleModel>();

        /// <summary> Front axles beyond the first one. </summary>
        public int FrontAxleCount => Math.Max(0, (builder?.FrontAxlesCount ?? 1) - 1);

        public double MaxSteerDeg => builder?.Dimensions.MaxSteerAngleDeg ?? 0;

        public void UpdateBuilder(BuilderBase newBuilder)
        {
            builder = newBuilder;
            RefreshDimensionsFromBuilder();
            WheelsChanged?.Invoke();
        }

        public void RefreshDimensionsFromBuilder()
        {
            RearAxles.Clear();
            if (builder != null)
                foreach (var axle in builder.RearAxles)
                    RearAxles.Add(new RearAxleModel(this, axle));
            OnPropertyChanged(nameof(MaxSteerDeg));
            OnPropertyChanged(nameof(FrontAxleCount));
        }

        internal void ApplyRearAxles()
        {
            if (builder == null)
                return;
            builder.SetRearAxles(RearAxles.Select(x => x.Type).ToArray());
            RedrawRequest?.Invoke();
        }
    }
}
