/*
 * Defines the shared state and behaviour of single-vehicle builders: dimensions, front axle count,
 * the rear axle list with its Ackermann wheelbase, a lazily created outline geometry, wheel
 * positions in a local frame, and value equality. Changing rear axles through AddRearAxle or
 * SetRearAxles first recomputes Dimensions.AckermannWheelbase and then checks the axle order.
 * Concrete builders supply the drawer, the starting position and the vehicle object.
 * BuilderConverter reads the rear axle list from JSON, and Clone copies a builder by serializing
 * and reading it back.
 */
using Autotrack.Exceptions;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Standards;
using Autotrack.Models.VehicleModels;
using MyUtilities.Extensions;
using MyUtilities.Geometry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autotrack.Models.VehicleBuilders
{
    /// <summary>
    /// Read-only converter; with CanWrite false, writing uses the serializer's default handling.
    /// </summary>
    internal class BuilderConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartArray:
                    // An array is always read as a list of rear axle types, whatever objectType is
                    // requested.
                    return serializer.Deserialize(reader, typeof(List<RearAxleType>)) as object;
                case JsonToken.None:
                case JsonToken.StartObject:
                case JsonToken.StartConstructor:
                case JsonToken.PropertyName:
                case JsonToken.Comment:
                case JsonToken.Raw:
                case JsonToken.Integer:
                case JsonToken.Float:
                case JsonToken.String:
                    return serializer.Deserialize(reader, objectType);
                // Boolean, null and closing or date/byte tokens give null instead of a value.
                case JsonToken.Boolean:
                case JsonToken.Null:
                    return null;
                case JsonToken.Undefined:
                case JsonToken.EndObject:
                case JsonToken.EndArray:
                case JsonToken.EndConstructor:
                case JsonToken.Date:
                case JsonToken.Bytes:
                    return null;
                default:
                    JObject obj = JObject.Load(reader);
                    return string.Empty;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    [Serializable]
    public abstract class BuilderBase : IVehicleBuilder, IBuilder
    {
        private static int id;

        [JsonConverter(typeof(BuilderConverter))]
        [JsonProperty]
        // One plain rear axle until a builder sets others (VanBuilder keeps it).
        private List<RearAxleType> rearAxles = new List<RearAxleType> { RearAxleType.SingleWheel };
        [JsonProperty]
        private VehicleModels.Geometry _Geometry;

        [JsonIgnore]
        public Standards.StandardVersion Standard { get; set; }

        public string Id { get; }
        public string Name { get; set; }
        public string Description { get; set; }
        public virtual int NumberOfBuilders => 1;

        public int FrontAxlesCount { get; set; }

        [JsonIgnore]
        public IReadOnlyList<RearAxleType> RearAxles => rearAxles;

        public Dimensions Dimensions { get; set; } = new Dimensions();

        /// <summary>
        /// The first read creates a RectangleGeometry (or a subclass's default) and stores it, so
        /// later reads and serialization keep the same instance until AssignGeometry replaces it.
        /// </summary>
        [JsonIgnore]
        protected VehicleModels.Geometry Geometry => _Geometry ??= GetDefaultGeometry();


        /// <summary>
        /// The new axle goes to the end of the list, which the order check treats as furthest back.
        /// </summary>
        public void AddRearAxle(RearAxleType at)
        {
            rearAxles.Add(at);
            UpdateAckermann();
            checkRearWheelSetup();
        }
        public void SetRearAxles(params RearAxleType[] ats)
        {
            rearAxles.Clear();
            rearAxles.AddRange(ats);
            UpdateAckermann();
            checkRearWheelSetup();
        }
        /// <summary>
        /// Does not call UpdateAckermann, so AckermannWheelbase keeps its previous value.
        /// </summary>
        public void ClearRearAxles()
        {
            rearAxles.Clear();
        }

        /// <summary>
        /// With no rear axles, or none steerable, the Ackermann wheelbase equals the wheelbase;
        /// otherwise it comes from CalculateMaxAckermannWheelbase.
        /// </summary>
        public void UpdateAckermann()
        {
            if (rearAxles.Count == 0)
                Dimensions.AckermannWheelbase = Dimensions.WheelBase;
            else
            {
                // Counts axles that are not SingleWheelSteerable, and that count is what is passed
                // as numberOfFixedAxles.
                int steerable = rearAxles.Count(x => x != RearAxleType.SingleWheelSteerable);
                if (steerable == rearAxles.Count)
                    Dimensions.AckermannWheelbase = Dimensions.WheelBase;
                else
                {
                    // axle of rear wheels from rear attach point (+)
                    var offsets = ComplexBuilderFactory.AxleOffset(rearAxles.Count, Dimensions.RearTireLength);
                    double maxWheelbase = CalculateMaxAckermannWheelbase(
                        Dimensions.WheelBase,
                        offsets,
                        steerable);
                    // If every axle is steerable, the current value is only lowered to the
                    // maximum, never raised.
                    if (steerable == 0)
                    {
                        if (Dimensions.AckermannWheelbase > maxWheelbase)
                            Dimensions.AckermannWheelbase = maxWheelbase;
                    }
                    else
                        Dimensions.AckermannWheelbase = maxWheelbase;
                }
            }
        }
        /// <summary>
        /// Example: wheelbase 4, offsets {1.0, 0.4}, two fixed axles: first 1.0, last 0.4, distance
        /// 0.4 + 0.3 = 0.7, result 3.3; with one or zero fixed axles the distance is 1.0 and the
        /// result 3.0.
        /// </summary>
        public static double CalculateMaxAckermannWheelbase(double wheelbase, double[] offsets, int numberOfFixedAxles)
        {
            double result;

            // distance of fixed wheel axle from rear attach point, positive value
            double firstAxleDistance = offsets[0];
            // Zero fixed axles uses the first axle, the same as one fixed axle.
            double lastAxleDistance = numberOfFixedAxles > 0 ? offsets[numberOfFixedAxles - 1] : firstAxleDistance;

            // distance of center of ackermann from wheelbase distance count positive value
            double wheelbaseDistance = lastAxleDistance + (firstAxleDistance - lastAxleDistance) / 2;

            // A negative midpoint distance would make the result exceed the wheelbase, so it
            // throws.
            if (wheelbaseDistance < 0)
                throw new ArithmeticException("Center of ackermann can be either equal to wheelbase distance, or less.");

            // new wheelbase, taken as negative value, because it is behind geometric wheelbase
            double ackermannWheelbase = wheelbase - wheelbaseDistance;
            result = ackermannWheelbase;
            return result;
        }

        /// <summary>
        /// Once a steerable axle appears, every later axle must also be steerable: {SingleWheel,
        /// SingleWheelSteerable} passes, {SingleWheelSteerable, SingleWheel} throws. The list
        /// already holds the new axles when this runs.
        /// </summary>
        private void checkRearWheelSetup()
        {
            // allow only 1 steerable wheel behind in wheelbase
            bool steerWheelInset = false;
            for (int i = 0; i < rearAxles.Count; i++)
            {
                if (rearAxles[i] == RearAxleType.SingleWheelSteerable)
                    steerWheelInset = true;
                else if (steerWheelInset && rearAxles[i] != RearAxleType.SingleWheelSteerable)
                    throw new InvalidOperationException("Fixed wheel can't be behind steerable wheel!");
            }
        }

        public VehicleModels.Geometry GetGeometry() => Geometry;

        public void AssignGeometry(VehicleModels.Geometry g)
        {
            _Geometry = g;
        }
        protected virtual VehicleModels.Geometry GetDefaultGeometry() => new VehicleModels.RectangleGeometry();

        public abstract VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null);
        public abstract CurrentPosition CreatePosition(Dimensions dimensions, Vector2d initialDirection, Point2d initialPosition);
        public abstract Vehicle CreateVehicle(VehicleModels.Geometry gm, CurrentPosition position);

        public virtual void BeforeCreate(BuilderBase previousBuilder)
        {
        }


        /// <summary>
        /// Returns the wheel centre in a local frame with the Y axis as driving direction: the axle
        /// offset along Y plus half the front axle width sideways, turned +90 degrees for left and
        /// -90 for right.
        /// </summary>
        public Vector2d GetFrontWheelPosition(int axleIndex, Side side)
        {
            if (axleIndex + 1 > FrontAxlesCount)
                throw new ArgumentException($"Axle index {axleIndex} is out of range (total front axles {FrontAxlesCount})");

            Vector2d directionVector = Vector2d.YAxis;
            Vector2d perpendicularVector = directionVector.Rotate((side == Side.Right ? -1 : 1) * 90);

            var axesCenterDistance = ComplexBuilderFactory.AxleOffset(FrontAxlesCount, Dimensions.FrontTireLength);
            Vector2d vector =
                (directionVector * axesCenterDistance[axleIndex])
                .Add(perpendicularVector * (Dimensions.FrontAxleWidth / 2));

            return vector;
        }

        /// <summary>
        /// Same frame as the front wheels, but shifted back by the wheelbase, so a rear axle at
        /// offset 0 lies at -WheelBase on Y.
        /// </summary>
        public Vector2d GetRearWheelPosition(int axleIndex, Side side)
        {
            //                  /
            // <--------<-------/
            //           \
            // <--------</

            if (axleIndex + 1 > RearAxles.Count)
                throw new ArgumentException($"Axle index {axleIndex} is out of range (total rear axles {RearAxles.Count})");

            Vector2d directionVector = Vector2d.YAxis;
            Vector2d perpendicularVector = directionVector.Rotate((side == Side.Right ? -1 : 1) * 90);

            var axesCenterDistance = ComplexBuilderFactory.AxleOffset(RearAxles.Count, Dimensions.RearTireLength);
            Vector2d vector =
                (directionVector * (-Dimensions.WheelBase + axesCenterDistance[axleIndex]))
                .Add(perpendicularVector * (Dimensions.RearAxleWidth / 2));

            return vector;
        }

        /// <summary>
        /// Equal builders have the same runtime type, standard, front axle count, rear axle
        /// sequence and dimensions; Name, Description and geometry are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (obj is null) return false;
            if (obj.GetType() != GetType()) return false;

            BuilderBase tb = (BuilderBase)obj;
            if (Standard != tb.Standard)
                return false;
            if (tb.FrontAxlesCount != FrontAxlesCount)
                return false;
            if ((tb.rearAxles == null && rearAxles != null) || (tb.rearAxles != null && rearAxles == null))
                return false;
            if (rearAxles != null && !rearAxles.SequenceEqual(tb.rearAxles))
                return false;
            if ((Dimensions == null && tb.Dimensions != null) ||
                (Dimensions != null && tb.Dimensions == null))
                return false;
            if (Dimensions != null && !Dimensions.Equals(tb.Dimensions))
                return false;
            return true;
        }


        public override int GetHashCode()
        {
            // Equal builders have the same type; the type does not change while a builder is edited.
            return GetType().GetHashCode();
        }

        /// <summary>
        /// Copies by serializing this builder to a string and reading it back as T.
        /// </summary>
        protected T Clone<T>() where T : class
        {
            string serialized = Serializer.Serialize(this);
            return Serializer.Deserialize<T>(serialized);
        }
        public abstract IBuilder DeepClone();

    }
}
