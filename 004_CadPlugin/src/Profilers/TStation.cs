/*
 * Holds one station's 2D line data for the profiler. It keeps a distance, level numbers for GL,
 * COTR, Links and Rechts, their point lists and a list of further point lists. The parameterless
 * constructor takes the level numbers from CustomSettings and starts with empty lists. The full
 * constructor stores the given lists by reference, so they may be null, and replaces only a null
 * otherPoints with an empty list. The getters return the stored lists themselves, so editing a
 * returned list changes the station.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;
using Autodesk.AutoCAD.ApplicationServices;

namespace CadPlugin.Profilers
{
    public class TStation
    {
        // Distance along the axis
        public double Distance;

        // levels for the lines
        public int GL;
        public int COTR;

        // All the points representing the GL, COTR lines
        private List<Point2d> GLPoints;
        /// <summary>
        /// Returns -1 for a null list, which tells it apart from an empty list (0).
        /// </summary>
        public int NumberOfGLPoints
        { get { return GLPoints != null ? GLPoints.Count : -1; } }
        private List<Point2d> COTRPoints;
        public int NumberOfCOTRPoints
        { get { return COTRPoints != null ? COTRPoints.Count : -1; } }

        // Levels for the optional lines
        public int Links;
        public int Rechts;

        // All the points representing the optional lines
        private List<Point2d> LinksPoints;
        public int NumberOfLinksPoints
        { get { return LinksPoints == null ? -1 : LinksPoints.Count; } }
        private List<Point2d> RechtsPoints;
        public int NumberOfRechtsPoints
        { get { return RechtsPoints == null ? -1 : RechtsPoints.Count; } }

        // All the (optional) additional points and their levels
        private List<List<Point2d>> _otherPoints;

        public List<Point2d> GetGLPoints()
        {
            return GLPoints;
        }

        public void SetGLPoints(List<Point2d> points)
        {
            GLPoints = points;
        }

        public List<Point2d> GetCOTRPoints()
        {
            return COTRPoints;
        }

        public void SetCOTRPoints(List<Point2d> points)
        {
            COTRPoints = points;
        }

        public List<Point2d> GetLinksPoints()
        {
            return LinksPoints;
        }

        public void SetLinksPoints(List<Point2d> points)
        {
            LinksPoints = points;
        }

        public List<Point2d> GetRechtPoints()
        {
            return RechtsPoints;
        }

        public void SetRechtPoints(List<Point2d> points)
        {
            RechtsPoints = points;
        }

        /// <summary>
        /// The index getters throw on a null list or an index outside 0..Count-1.
        /// </summary>
        public Point2d GetLinksPoint(int index)
        {
            return LinksPoints[index];
        }

        public Point2d GetRechtPoint(int index)
        {
            return RechtsPoints[index];
        }

        public Point2d GetGLPoint(int index)
        {
            return GLPoints[index];
        }

        public Point2d GetCOTRPoint(int index)
        {
            return COTRPoints[index];
        }

        /// <summary>
        /// The level of each additional line is read from the X of its first point and cast to int,
        /// which truncates: 12.7 gives 12. An empty inner list throws.
        /// </summary>
        public List<int> GetOtherPolylinesIndexes()
        {
            var indexes = new List<int>();
            foreach (var list in _otherPoints)
            {
                indexes.Add((int)list[0].X);
            }
            return indexes;
        }

        public List<List<Point2d>> GetOtherPoints()
        { return _otherPoints; }

        /// <summary>
        /// List.Remove matches this list by reference; the result is true whether or not a list was
        /// removed.
        /// </summary>
        public bool RemoveOtherPointsLine(List<Point2d> list)
        {
            _otherPoints.Remove(list);
            return true;
        }

        public void AddOtherPoints(List<Point2d> points)
        {
            _otherPoints.Add(points);
        }

        public TStation()
        {
            Distance = 0;
            GL = CustomSettings.GroundLevelIndex;
            COTR = CustomSettings.CrownOfTheRoadIndex;
            Links = CustomSettings.LinksIndex;
            Rechts = CustomSettings.RechtIndex;
            GLPoints = new List<Point2d>();
            COTRPoints = new List<Point2d>();
            LinksPoints = new List<Point2d>();
            RechtsPoints = new List<Point2d>();
            _otherPoints = new List<List<Point2d>>();
        }

        /// <summary>
        /// The point lists are kept as given, not copied, so the caller and the station share them.
        /// </summary>
        public TStation(double distance, int gl, int cotr, List<Point2d> glPoints, List<Point2d> cotrPoints, int link, int recht,
            List<Point2d> links, List<Point2d> rechts, List<List<Point2d>> otherPoints)
        {
            Distance = distance;
            GL = gl;
            COTR = cotr;
            GLPoints = glPoints;
            COTRPoints = cotrPoints;
            Links = link;
            Rechts = recht;
            LinksPoints = links;
            RechtsPoints = rechts;
            _otherPoints = otherPoints ?? new List<List<Point2d>>();
        }
    }
}
