/*
 * Holds a pair of integer indices, P1 and P2, which the constructor sets and callers may later
 * reassign.
 */
using Autodesk.AutoCAD.Geometry;

namespace DTM.DTM
{
    public class LineDTM
    {
        public int P1 { get; set; }

        public int P2 { get; set; }

        public LineDTM(int p1, int p2)
        { 
            P1 = p1;
            P2 = p2;
        }
    }
}
