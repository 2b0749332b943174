// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Runtime.DisposableWrapper, RXObject and RXClass: the disposable base of host
// objects and the run-time class descriptor the overrules are registered for (one per .NET type).
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Override to release what the object holds; called once.</summary>
        protected virtual void Dispose(bool disposing) { }
    }

    public class RXObject : DisposableWrapper
    {
        public static RXClass GetClass(Type type) => RXClass.GetClass(type);

        public RXClass GetRXClass() => RXClass.GetClass(GetType());

        public virtual object Clone() => MemberwiseClone();
    }

    public sealed class RXClass : RXObject
    {
        private static readonly Dictionary<Type, RXClass> classes = new Dictionary<Type, RXClass>();

        // DXF names that differ from the upper-cased type name.
        private static readonly Dictionary<string, string> dxfNames = new Dictionary<string, string>
        {
            { "Polyline", "LWPOLYLINE" }, { "Polyline2d", "POLYLINE" }, { "Polyline3d", "POLYLINE" },
            { "DBText", "TEXT" }, { "DBPoint", "POINT" }, { "BlockReference", "INSERT" },
            { "AttributeReference", "ATTRIB" }, { "AttributeDefinition", "ATTDEF" }, { "Face", "3DFACE" },
            { "Solid3d", "3DSOLID" }, { "RasterImage", "IMAGE" }, { "DBDictionary", "DICTIONARY" },
            { "SubDMesh", "MESH" }, { "PolyFaceMesh", "POLYLINE" }, { "Xrecord", "XRECORD" },
        };

        private RXClass(Type type)
        {
            Type = type;
        }

        /// <summary>The .NET type this class describes.</summary>
        public Type Type { get; }

        public string Name => "AcDb" + Type.Name;

        public string DxfName => dxfNames.TryGetValue(Type.Name, out string n) ? n : Type.Name.ToUpperInvariant();

        public bool IsDerivedFrom(RXClass other) => other != null && other.Type.IsAssignableFrom(Type);

        public static new RXClass GetClass(Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            lock (classes)
            {
                if (!classes.TryGetValue(type, out RXClass c)) classes[type] = c = new RXClass(type);
                return c;
            }
        }

        public override string ToString() => Name;
    }
}
