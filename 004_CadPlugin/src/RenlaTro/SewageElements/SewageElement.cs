/*
 * Base for sewer network elements, holding Id, Name, Material and Status; the copy constructor
 * duplicates all four. Equality and the hash use only Name and Material, with a null Material
 * treated as empty.
 */
using Isybau2015.Isybau2015.ReferenceTableEnums;
using System;

namespace CadPlugin.RenlaTro.SewageElements
{
    public abstract class SewageElement : ISewageElement
    {
        #region Properties

        public virtual int Id { get; set; }
        public string Name { get; set; }
        public string Material { get; set; } = "";
        public G105_Status Status { get; set; } = default(G105_Status);

        #endregion Properties


        public SewageElement() { }

        public SewageElement(SewageElement se)
        {
            Name = se.Name;
            Material = se.Material;
            Id = se.Id;
            Status = se.Status;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SewageElement))
                return false;
            // A reference comparison, because obj is typed as object.
            if (this == obj)
                return true;
            SewageElement otherP = (SewageElement)obj;
            SewageElement thisP = this;
            if (thisP.Name != otherP.Name)
                return false;

            // A null Material matches an empty one.
            var thisMtl = thisP.Material ?? "";
            var otherMtl = otherP.Material ?? "";
            if (thisMtl != otherMtl)
                return false;

            return true;
        }

        public static bool operator ==(SewageElement e1, SewageElement e2)
        {
            if (((object)e1) == null)
                return ((object)e1) == ((object)e2);
            return e1.Equals(e2);
        }
        public static bool operator !=(SewageElement s1, SewageElement s2)
        {
            return !(s1 == s2);
        }
        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same fields as Equals, with the same null-to-empty rule for Material,
                // so equal elements hash alike.
                return ((Name?.GetHashCode() ?? 0) * 397) ^ (Material ?? "").GetHashCode();
            }
        }
    }
}
