/*
 * Holds one cross-section profile at a station and moves its points between absolute drawing
 * coordinates and coordinates relative to the profile origin. The origin is (Center.X + |DX|,
 * Center.Y). Relativize subtracts the origin, adds Height to Y and rounds to 3 decimals. The
 * Globalize methods add the origin and subtract Height, which undoes Relativize apart from
 * rounding. Each call shifts the stored points in place, so calling a Globalize method twice
 * shifts them twice.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using MyUtilities.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Point2d = MyUtilities.Geometry.Point2d;

namespace CadPlugin.Profilers
{
    public class ProfileData
    {
        /// <summary>
        /// Stored as an int made by CustomSettings.DistanceToInt; read it back with
        /// CustomSettings.DistanceFromInt.
        /// </summary>
        public int Distance { get; set; }
        public string Name { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Vertical offset: added to Y by Relativize and subtracted by the Globalize methods.
        /// </summary>
        public double Height;

        // Ground level
        public LevelLine GroundLevel;

        // top of the road
        public LevelLine CrownOfTheRoad;

        /// <summary>
        /// Links and Rechts stay null until AddLinksAndRechts gets a non-empty list for them.
        /// </summary>
        public List<Point3d> Links;
        public List<Point3d> Rechts;

        // a list because otherPoints could consist out of multiple levelLines
        public List<LevelLine> OtherPoints;

        // Used for converting the points from absolute to relative position
        public Point3d Center;
        /// <summary>
        /// Only the absolute value of DX is used, so its sign has no effect on the origin.
        /// </summary>
        public double DX;

        public ProfileData(double distance, string name, int index, double height, List<Point3d> gl, string glName, List<Point3d> cotr,
            string cotrName, Point3d center, double dx)
        {
            // The distance is turned into an int here, so any precision finer than DistanceToInt
            // keeps is lost.
            Distance = CustomSettings.DistanceToInt(distance);
            Index = index;
            Height = height;
            Center = center;
            Name = name;
            DX = dx;
            // Both lines get level -1 here; CadProfilerDataAdapter assigns the real level numbers
            // from AppSettings.
            CrownOfTheRoad = new LevelLine(-1, cotrName, cotr);
            GroundLevel = new LevelLine(-1, glName, gl);
        }

        //Converts the points on the ground level and COTR to relative coordinates.
        public void Relativize()
        {
            // Example: Center (100, 50), DX -2 and Height 10 give an origin of (102, 50). The
            // point (105, 48) becomes (3, 8), and GlobalizeOtherPoints maps (3, 8) back to (105,
            // 48).
            var topx = Center.X + Math.Abs(DX);
            var topy = Center.Y;
            var groundY = Height;
            if (GroundLevel != null && GroundLevel.Points != null)
            {
                var relativeGLPoints = new List<Point3d>();
                foreach (var p in GroundLevel.Points)
                {
                    var relPoint = new Point3d(Math.Round(p.X - topx, 3), Math.Round(p.Y - topy + groundY, 3), Math.Round(p.Z, 3));
                    relativeGLPoints.Add(relPoint);
                }
                // The old list is replaced by a new one, not edited in place.
                GroundLevel.Points = relativeGLPoints;
            }

            if (CrownOfTheRoad != null && CrownOfTheRoad.Points != null)
            {
                var relativeCotrPoints = new List<Point3d>();
                var index = 0;
                foreach (var p in CrownOfTheRoad.Points)
                {
                    // The second crown point (index 1) gets X 0; all other points are shifted like
                    // ground points.
                    var relPoint = new Point3d(Math.Round(index == 1 ? 0 : p.X - topx, 3), Math.Round(p.Y - topy + groundY, 3), Math.Round(p.Z, 3));
                    relativeCotrPoints.Add(relPoint);
                    index++;
                }
                CrownOfTheRoad.Points = relativeCotrPoints;

            }
        }

        public void AddLinksAndRechts(List<Point2d> links, List<Point2d> rechts)
        {
            // A null or empty list leaves the matching field as it was, possibly null.
            if (links != null && links.Count > 0)
            {
                Links = new List<Point3d>(links.Count);
                foreach (var link in links) Links.Add(new Point3d(link.X, link.Y, 0));
            }
            if (rechts != null && rechts.Count > 0)
            {
                Rechts = new List<Point3d>(rechts.Count);
                foreach (var recht in rechts) Rechts.Add(new Point3d(recht.X, recht.Y, 0));
            }
        }

        public void GlobalizeLinksAndRechts()
        {
            var topx = Center.X + Math.Abs(DX);
            var topy = Center.Y;

            if (Links != null && Links.Count > 0)
            {
                for (var i = 0; i < Links.Count; i++)
                    Links[i] = Links[i].Add(new Vector3d(topx, -Height + topy, 0));
            }
            if (Rechts != null && Rechts.Count > 0)
            {
                for (var i = 0; i < Rechts.Count; i++)
                    Rechts[i] = Rechts[i].Add(new Vector3d(topx, -Height + topy, 0));
            }
        }

        // Setting the otherPoints list for this profileData object.
        public void AddOtherPoints(List<LevelLine> otherPoints)
        {
            // A null or empty list keeps the earlier OtherPoints, so the lines already stored are
            // not cleared.
            if (otherPoints == null || otherPoints.Count == 0) return;
            OtherPoints = otherPoints;
        }

        // Converts the points on the otherPoints list to absolute coordinates.
        public void GlobalizeOtherPoints()
        {
            var topx = Center.X + Math.Abs(DX);
            var topy = Center.Y;
            if (OtherPoints == null) return;
            foreach (var o in OtherPoints)
            {
                for (var i = 0; i < o.Points.Count; i++)
                    o.Points[i] = o.Points[i].Add(new Vector3d(topx, -Height + topy, 0));
            }
        }
    }
}
