using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    /// <summary>
    /// A cross section for sweeping: the outer profile entity and the entities of its holes, all
    /// outside the database until a caller appends them.
    /// </summary>
    public class ComplexSolidProfile : IDisposable
    {
        public ComplexSolidProfile(Entity baseProfileEntity)
        {
            BaseProfileEntity = baseProfileEntity;
        }

        public Entity BaseProfileEntity { get; }
        public List<Entity> InnerEntities { get; } = new List<Entity>();

        /// <summary> Moves the outer profile and every inner one by the matrix. </summary>
        public void TransformAll(Matrix3d m)
        {
            BaseProfileEntity.TransformBy(m);
            foreach (var e in InnerEntities)
                e.TransformBy(m);
        }

        /// <summary> A copy of the profile with copies of its entities. </summary>
        public ComplexSolidProfile Clone()
        {
            var copy = new ComplexSolidProfile((Entity)BaseProfileEntity.Clone());
            copy.InnerEntities.AddRange(InnerEntities.Select(e => (Entity)e.Clone()));
            return copy;
        }

        /// <summary> Disposes the entities that were not added to a database. </summary>
        public void Dispose()
        {
            foreach (var e in new[] { BaseProfileEntity }.Concat(InnerEntities))
                if (e.ObjectId.IsNull)
                    e.Dispose();
        }
    }

    /// <summary> Hands out fresh copies of one profile, one per sweep. </summary>
    public class ComplexSolidProfileManager : IDisposable
    {
        private readonly ComplexSolidProfile profile;

        public ComplexSolidProfileManager(ComplexSolidProfile profile)
        {
            this.profile = profile;
        }

        public ComplexSolidProfile GetProfile() => profile.Clone();

        public void Dispose() => profile.Dispose();
    }

    /// <summary>
    /// The parts of one cross-section (a double pipe has two), each a profile manager; disposing
    /// the collection disposes them.
    /// </summary>
    public class ComplexSolidEntitiesCollection : IEnumerable<ComplexSolidProfileManager>, IDisposable
    {
        private readonly List<ComplexSolidProfileManager> managers = new List<ComplexSolidProfileManager>();

        public void Add(ComplexSolidProfileManager manager) => managers.Add(manager);

        public IEnumerator<ComplexSolidProfileManager> GetEnumerator() => managers.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            foreach (var m in managers)
                m.Dispose();
            managers.Clear();
        }
    }
}
