/*
 * Lets a formatter store an AutoCAD Point3d as three doubles named X, Y and Z and rebuild it from
 * them.
 */
using System;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis.SaveToDB
{
    public class Point3dSurrogate : ISerializationSurrogate
    {
        // Method called to serialize a Point3d object.
        public void GetObjectData(Object obj, SerializationInfo info, StreamingContext context)
        {
            Point3d point = (Point3d)obj;
            info.AddValue("X", point.X);
            info.AddValue("Y", point.Y);
            info.AddValue("Z", point.Z);

        }

        // Method called to deserialize a Point3d object.
        public Object SetObjectData(Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            // The obj argument is not filled in; a new Point3d is returned and the formatter uses
            // it in its place.
            return new Point3d(info.GetDouble("X"), info.GetDouble("Y"), info.GetDouble("Z"));

        }
    }
}
