using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis.SaveToDB
{
    public class Point2dSurrogate : ISerializationSurrogate
    {
        // Method called to serialize a Point2d object.
        public void GetObjectData(Object obj, SerializationInfo info, StreamingContext context)
        {
            // Stored as two doubles named "X" and "Y". SetObjectData reads these same names, so
            // they must not change once data is saved.
            Point2d point  = (Point2d)obj;
            info.AddValue("X", point.X);
            info.AddValue("Y", point.Y);

        }

        // Method called to deserialize a Point2d object.
        public Object SetObjectData(Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // A new point is built from the stored values; the incoming obj is ignored.
            return new Point2d(info.GetDouble("X"), info.GetDouble("Y"));

        }
    }
}
