/*
 * Serializes objects to indented JSON with Newtonsoft.Json, writing type names where a runtime
 * type differs from its declared type. Reading goes through a binder that limits which named types
 * may be created. Clone is a JSON round trip, so the copy holds only what Json.NET writes out.
 */
namespace Autotrack.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Serializer
    {
        private static readonly BuilderTypeBinder typeBinder = new BuilderTypeBinder();
        public static string Serialize<T>(T builder) where T : class
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto
            };
            return JsonConvert.SerializeObject(builder, Newtonsoft.Json.Formatting.Indented, settings);
        }

        public static T Deserialize<T>(string content) where T : class
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto,
                SerializationBinder = typeBinder
            };
            // Every type named in the content goes through BuilderTypeBinder, and a rejected type
            // makes the whole call throw JsonSerializationException.
            return JsonConvert.DeserializeObject<T>(content, settings);
        }

        public static T Clone<T>(T source) where T : class
        {
            var serialized = Serialize(source);
            return Deserialize<T>(serialized);
        }

        private sealed class BuilderTypeBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The name is resolved as usual first, and the check runs on the resolved type.
                Type type = base.BindToType(assemblyName, typeName);
                if (!isAllowed(type))
                    throw new JsonSerializationException($"Type '{typeName}' is not allowed.");
                return type;
            }

            /// <summary>
            /// Arrays are judged by element type, and primitives and string pass. Generic types
            /// must come from this assembly or the one defining List&lt;&gt;, with only allowed
            /// arguments, and other types must come from this assembly. So List&lt;string&gt;
            /// passes, while an array of a non-generic type from another library fails.
            /// </summary>
            private static bool isAllowed(Type type)
            {
                if (type.IsArray)
                    return isAllowed(type.GetElementType());
                if (type.IsPrimitive || type == typeof(string))
                    return true;
                if (type.IsGenericType)
                    return (type.Assembly == typeof(Serializer).Assembly || type.Assembly == typeof(List<>).Assembly)
                        && type.GetGenericArguments().All(isAllowed);
                return type.Assembly == typeof(Serializer).Assembly;
            }
        }
    }
}
