// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Geometry collections (Point3dCollection, Point2dCollection, Vector3dCollection,
// DoubleCollection, IntegerCollection, Int32Collection): plain growable lists.
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>Shared list behaviour of the collections below.</summary>
    public abstract class GeometryList<T> : RXObject, IList<T>, IList
    {
        private readonly List<T> items = new List<T>();

        protected GeometryList() { }
        protected GeometryList(IEnumerable<T> values) { if (values != null) items.AddRange(values); }

        public int Count => items.Count;
        public T this[int index] { get => items[index]; set => items[index] = value; }
        public int Add(T value) { items.Add(value); return items.Count - 1; }
        public void AddRange(IEnumerable<T> values) => items.AddRange(values);
        public void Clear() => items.Clear();
        public bool Contains(T value) => items.Contains(value);
        public int IndexOf(T value) => items.IndexOf(value);
        public void Insert(int index, T value) => items.Insert(index, value);
        public bool Remove(T value) => items.Remove(value);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public void CopyTo(T[] array, int index) => items.CopyTo(array, index);
        public T[] ToArray() => items.ToArray();
        public bool IsReadOnly => false;

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        void ICollection<T>.Add(T item) => items.Add(item);

        object IList.this[int index] { get => items[index]; set => items[index] = (T)value; }
        int IList.Add(object value) => Add((T)value);
        bool IList.Contains(object value) => value is T t && items.Contains(t);
        int IList.IndexOf(object value) => value is T t ? items.IndexOf(t) : -1;
        void IList.Insert(int index, object value) => items.Insert(index, (T)value);
        void IList.Remove(object value) { if (value is T t) items.Remove(t); }
        bool IList.IsFixedSize => false;
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => items;
        void ICollection.CopyTo(System.Array array, int index) => ((ICollection)items).CopyTo(array, index);
    }

    public class Point3dCollection : GeometryList<Point3d>
    {
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) : base(points) { }
    }

    public class Point2dCollection : GeometryList<Point2d>
    {
        public Point2dCollection() { }
        public Point2dCollection(Point2d[] points) : base(points) { }
        public Point2dCollection(int capacity) { }
    }

    public class Vector3dCollection : GeometryList<Vector3d>
    {
        public Vector3dCollection() { }
        public Vector3dCollection(Vector3d[] vectors) : base(vectors) { }
    }

    public class DoubleCollection : GeometryList<double>
    {
        public DoubleCollection() { }
        public DoubleCollection(double[] values) : base(values) { }
        public DoubleCollection(int capacity) { }
    }

    public class IntegerCollection : GeometryList<int>
    {
        public IntegerCollection() { }
        public IntegerCollection(int[] values) : base(values) { }
    }

    public class Int32Collection : GeometryList<int>
    {
        public Int32Collection() { }
        public Int32Collection(int[] values) : base(values) { }
    }
}
