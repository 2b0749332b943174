using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

#pragma warning disable IDE1006 // Benennungsstile
namespace CadPlugin.LinetypeToolbars.Data
{
    /// <summary>
    /// Estimates width (breite) and height (hoehe) of a roughly rectangular quadrilateral from four
    /// corners given in order.
    /// </summary>
    class HoheBreiteCalculator
    {
        /// <summary>
        /// Calculates approximate hoehe and breite. The breite is the side closer to horizontal and hoehe the other one. Minimal checks are present to detect if the rectangle makes sense.
        /// The points should form sequential rectangle (starting anywhere)
        /// </summary>
        public static bool Calculate(ref double hoehe, ref double breite, params MyUtilities.Geometry.Point3d[] points)
        {
            if (points == null)
                return false;
            if (points.Length != 4)
                return false;

            // find vectors
            MyUtilities.Geometry.Vector2d[] vectors = new MyUtilities.Geometry.Vector2d[4];
            vectors[0] = points[0].GetVectorTo(points[1]).GetAs2d();
            vectors[1] = points[1].GetVectorTo(points[2]).GetAs2d();
            vectors[2] = points[2].GetVectorTo(points[3]).GetAs2d();
            vectors[3] = points[3].GetVectorTo(points[0]).GetAs2d();

            // direction to know if its rectangle is rotated clockwise or not
            double rotationDir = 1;

            // The first turn sets the winding; a later turn of opposite sign means a self-crossing
            // or non-convex shape and returns false.
            double angle = vectors[0].GetAngleDeg(vectors[1]);
            if (angle < 0)
                rotationDir = -1;
            // all remaining turns must go in the same direction
            angle = rotationDir * vectors[1].GetAngleDeg(vectors[2]);
            if (angle < 0)
                return false;
            angle = rotationDir * vectors[2].GetAngleDeg(vectors[3]);
            if (angle < 0)
                return false;
            angle = rotationDir * vectors[3].GetAngleDeg(vectors[0]);
            if (angle < 0)
                return false;
            // ok appears that it is valid rectangle

            int botomIndx = 0;
            // Despite the name, the loop picks the point with the largest Y.
            double botomY = points[0].Y;
            for (int i = 1; i < 4; i++)
                if (points[i].Y > points[botomIndx].Y)
                    botomIndx = i;
            // vectors bother to this point
            MyUtilities.Geometry.Vector2d sVector = vectors[(botomIndx + 4 - 1) % 4]; // vector preceding
            MyUtilities.Geometry.Vector2d tVector = vectors[botomIndx]; // vector opening from the lowest point
            // adjust so the x is always positive
            if (sVector.X < 0)
                sVector = new MyUtilities.Geometry.Vector2d(-sVector.X, sVector.Y);
            if (tVector.X < 0)
                tVector = new MyUtilities.Geometry.Vector2d(-tVector.X, tVector.Y);

            // we need to find if the longer one goes to left or right
            // In percentage of angle it is one step closer to right
            MyUtilities.Geometry.Vector2d right = new MyUtilities.Geometry.Vector2d(1, 0);
            // Angles are folded into 0..90 so an edge pointing left counts as near horizontal as
            // one pointing right.
            double aS = System.Math.Abs(right.GetAngleDeg(sVector));
            double aT = System.Math.Abs(right.GetAngleDeg(tVector));
            // one (but only one) of them is 90 deg plus minus error?
            if (aS > 90)
                aS = 180 - aS;
            if (aT > 90)
                aT = 180 - aT;
            int mainIndx = -1;
            // now get the closer to right ones value
            if (aS < aT)
                mainIndx = (botomIndx + 4 - 1) % 4;
            else
                mainIndx = botomIndx;

            // we can't actually just get vector lengths since they may be longer or shorter thus true breite and hoehe are in comparison with opposite vector is (for rectangulars)
            // so get average from the two opposite ones
            breite = System.Convert.ToDouble(((vectors[mainIndx].Length + vectors[(mainIndx + 2) % 4].Length) / 2));
            // Height uses the other pair of opposite edges, offset by one from the width edge.
            hoehe = System.Convert.ToDouble(((vectors[(mainIndx + 1) % 4].Length + vectors[(mainIndx + 1 + 2) % 4].Length) / 2));
            return true;
        }
    }
}
