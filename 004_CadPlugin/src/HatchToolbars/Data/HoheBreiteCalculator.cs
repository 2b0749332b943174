/*
 * Checks whether four points form a closed, consistently turning quadrilateral in the XY plane
 * and, if so, gives its width and height. Edge vectors are built first, then the turn signs are
 * checked, then the flattest edge at the highest point decides which pair counts as width.
 */
using System;
using MyUtilities.Geometry;

namespace CadPlugin.HatchToolbars.Data
{
    class HoheBreiteCalculator
    {
        /// <summary>
        /// Funktion, die aus 4 Punkten ein Rechteck bildet. Wenn es ein Rechteck bildet, dann wird Höhe und 
        /// Breite gesetzt und die Funktion liefert als Ergebnis "true", ansonsten wird "false" geliefert und 
        /// die Werte bleiben leer.
        /// </summary>
        public static bool Calculate(ref double hoehe, ref double breite, params Point3d[] points)
        {
            if (points == null)
                return false;
            // Any count other than four returns false and leaves hoehe and breite as they were.
            if (points.Length != 4)
                return false;

            Vector2d[] vects = new Vector2d[4];
            vects[0] = points[0].GetVectorTo(points[1]).GetAs2d();
            vects[1] = points[1].GetVectorTo(points[2]).GetAs2d();
            vects[2] = points[2].GetVectorTo(points[3]).GetAs2d();
            vects[3] = points[3].GetVectorTo(points[0]).GetAs2d();

            // The sign of the first turn sets the expected direction, and every later turn must
            // keep that sign. Whether the corners are right angles is not checked.
            double factor = 1;
            double angle = vects[0].GetAngleDeg(vects[1]);
            if (angle < 0)
                factor = -1;
            angle = factor * vects[1].GetAngleDeg(vects[2]);
            if (angle < 0)
                return false;
            angle = factor * vects[2].GetAngleDeg(vects[3]);
            if (angle < 0)
                return false;
            angle = factor * vects[3].GetAngleDeg(vects[0]);
            if (angle < 0)
                return false;

            // The strict comparison keeps the first of several points tied at the highest Y.
            int startIndex = 0;
            for (int i = 1; i < 4; i++)
            {
                if (points[i].Y > points[startIndex].Y)
                {
                    startIndex = i;                    
                }
            }

            // winkel vom horizontal 
            Vector2d vectLeft = vects[((startIndex + 4) - 1) % 4];
            Vector2d vectRight = vects[startIndex];
            // Mirroring X and folding angles above 90 measures each edge's tilt from horizontal,
            // in the range 0 to 90.
            if (vectLeft.X < 0)
                vectLeft = new Vector2d(-vectLeft.X, vectLeft.Y);
            if (vectRight.X < 0)
                vectRight = new Vector2d(-vectRight.X, vectRight.Y);
            Vector2d HorizontalVector = new Vector2d(1, 0);
            double rotLeft = Math.Abs(HorizontalVector.GetAngleDeg(vectLeft));
            double rotRight = Math.Abs(HorizontalVector.GetAngleDeg(vectRight));
            
            if (rotLeft > 90) rotLeft = 180 - rotLeft;
            if (rotRight > 90) rotRight = 180 - rotRight;
            // The flatter of the two edges meeting at the top point becomes width. On a tie, the
            // outgoing edge wins.
            int Index = -1;
            if (rotLeft < rotRight)
                Index = ((startIndex + 4) - 1) % 4;
            else
                Index = startIndex;
            
            // For (0,0),(4,0),(4,2),(0,2): the top index is 2, Index is 2, breite is (4+4)/2 = 4
            // and hoehe is (2+2)/2 = 2.
            breite = (vects[Index].Length + vects[(Index + 2) % 4].Length) / 2;
            hoehe = (vects[(Index + 1) % 4].Length + vects[(Index + 1 + 2) % 4].Length) / 2;

            return true;
        }

    }

}
