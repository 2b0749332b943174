using System.Collections.Generic;
using BrameFen;
using Isybau2015.Isybau2015.ReferenceTableEnums;
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.SewageElements
{
    /// <summary>
    /// A shaft of the network: its centre at the bottom (CenterSMP) and at the cover (CenterDMP),
    /// diameters, depths and the heights where pipes come in and go out (written from its callers:
    /// ShaftNod, MainPathWithArcs, IsybauImport/Export, the layouts).
    /// </summary>
    public class Shaft : SewageElement
    {
        public virtual double Diameter { get; set; } = KsoptDefaults.Current.ShaftDiameter;
        public virtual double DiameterCover { get; set; } = KsoptDefaults.Current.ShaftCoverDiameter;
        public Point3d CenterSMP { get; set; }
        public Point3d CenterDMP { get; set; }
        public double TotalDepth { get; set; } = KsoptDefaults.Current.ShaftTotalDepth;
        public double ConeDepth { get; set; } = KsoptDefaults.Current.ShaftConeDepth;
        public double PipeInHeight { get; set; }
        public double PipeOutHeight { get; set; }
        public double MinDelta { get; set; }
        public G305_Aufbauform Shape { get; set; }
        /// <summary>
        /// Attributes of the block a shaft was made from (tag → value).
        /// </summary>
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();

        public Shaft() { }

        public Shaft(Shaft s) : base(s)
        {
            Diameter = s.Diameter;
            DiameterCover = s.DiameterCover;
            CenterSMP = s.CenterSMP;
            CenterDMP = s.CenterDMP;
            TotalDepth = s.TotalDepth;
            ConeDepth = s.ConeDepth;
            PipeInHeight = s.PipeInHeight;
            PipeOutHeight = s.PipeOutHeight;
            MinDelta = s.MinDelta;
            Shape = s.Shape;
            Attributes = new Dictionary<string, string>(s.Attributes);
        }

        /// <summary>
        /// Moves the shaft so that its CenterSMP is at newSmp; the bottom and the pipe heights move by
        /// the same offset.
        /// </summary>
        public void MoveShaft(Point3d newSmp)
        {
            var offset = CenterSMP.GetVectorTo(newSmp);
            CenterDMP = CenterDMP.Add(offset);
            PipeInHeight += offset.Z;
            PipeOutHeight += offset.Z;
            CenterSMP = newSmp;
        }
    }
}
