/*
 * Registry of equality comparers keyed by the type they compare. The static constructor finds the
 * non-public nested comparer classes by reflection, keys each one by the type argument of its
 * first interface, and keeps one instance. Get<T> returns that instance, or
 * EqualityComparer<T>.Default otherwise. Points compare with a 0.0001 distance tolerance.
 */
using Autodesk.AutoCAD.Geometry;

using MyExceptions;

using System;
using System.Collections.Generic;

namespace CadPlugin.Common.Comparers
{
    class CADComparer
    {
       
        static Dictionary<Type, object> comparers;
        static CADComparer()
        {
            comparers = new Dictionary<Type, object>();
            var inner = typeof(CADComparer).GetNestedTypes(System.Reflection.BindingFlags.NonPublic);
            foreach (var r in inner)
            {
                // Each nested type must have a generic interface first, or the indexing fails; two
                // comparers for the same type make Add throw.
                var key = r.GetInterfaces()[0].GenericTypeArguments[0];
                comparers.Add(key, Activator.CreateInstance(r));
            }
        }
        public static IEqualityComparer<T> Get<T>()
        {
            var type = typeof(T);
            return comparers.ContainsKey(type) ? (IEqualityComparer<T>)comparers[type] : EqualityComparer<T>.Default;
        }
        private class Point2dEquality : IEqualityComparer<Point2d>
        {
            public bool Equals(Point2d x, Point2d y)
            {
                // Points count as equal when within 0.0001 of each other. The hash is therefore
                // constant, so that points counted as equal always share it.
                return x.IsEqualTo(y, new Tolerance(0, 0.0001));
            }

            public int GetHashCode(Point2d obj)
            {
                return 0;
            }
            public static Point2dEquality Instance = new Point2dEquality();
        }
        private class Point3dEquality : IEqualityComparer<Point3d>
        {
            public bool Equals(Point3d x, Point3d y)
            {
                // The second tolerance argument is the point distance: (0,0,0) and (0.00005,0,0)
                // are equal, and (0.0002,0,0) is not.
                return x.IsEqualTo(y, new Tolerance(0, 0.0001));
            }
            public int GetHashCode(Point3d obj)
            {
                // Same constant hash as the 2D case, so hashed collections fall back to checking
                // entries with Equals one by one.
                return 0;
            }
            public static Point3dEquality Instance = new Point3dEquality();
        }

    }
}
