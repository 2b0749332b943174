/*
 * Second registry of equality comparers, filled the same way by reflecting over the non-public
 * nested comparer types of CADComparer.
 */
using MyExceptions;

using System;
using System.Collections.Generic;

namespace CadPlugin.Common.Comparers
{
    class MyComparer
    {
        static Dictionary<Type, object> comparers;
        static MyComparer()
        {
            comparers = new Dictionary<Type, object>();
            var inner = typeof(CADComparer).GetNestedTypes(System.Reflection.BindingFlags.NonPublic);
            foreach (var r in inner)
            {
                var key = r.GetInterfaces()[0].GenericTypeArguments[0];
                comparers.Add(key, Activator.CreateInstance(r));
            }
        }
        public static IEqualityComparer<T> Get<T>()
        {
            var type = typeof(T);
            // For Point2d or Point3d this gives the tolerant comparers; for any other type it
            // gives EqualityComparer<T>.Default.
            return comparers.ContainsKey(type) ? (IEqualityComparer<T>)comparers[type] : EqualityComparer<T>.Default;
        }
    }
}
