/*
 * Defines a small serializable class with two integer fields, and a serialization surrogate for
 * Vector2d that writes its X and Y components under named keys and builds a new vector from them
 * when reading back.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Klotoida.Axis.SaveToDB
{
    [Serializable]
    public class TestClass
    {
        public int a;
        public int b;
    }

    public class Vector2dSurrogate : ISerializationSurrogate
    {
        public void GetObjectData(object obj,
                                    SerializationInfo info, StreamingContext context)
        {
            Vector2d v = (Vector2d)obj;
            info.AddValue("X", v.X);
            info.AddValue("Y", v.Y);
        }

        public object SetObjectData(object obj,
                           SerializationInfo info, StreamingContext context,
                           ISurrogateSelector selector)
        {
            // The returned vector stands in for obj, and the key names must match those written in
            // GetObjectData.
            return new Vector2d(info.GetDouble("X"), info.GetDouble("Y"));
        }
    }
}
