/*
 * Converts between the CAD axis group and the profiler's .066 axes in both directions.
 * CADInterfaceToProfilerInterface walks every axis index in the group and builds an Axis066 for
 * each. Each profile becomes a Station066, with its ground level and crown of the road as Level066
 * lines when present. UpdateAxesFromProfiler goes the other way: it finds each station's profile
 * by axis id and distance. It then hands that profile the station's levels as other points, lifted
 * to 3D, and makes them absolute.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Format066Holder;
using MyUtilities.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Profiler.Settings;
using Point2d = MyUtilities.Geometry.Point2d;

namespace CadPlugin.Profilers
{
    public class CadProfilerDataAdapter
    {
        public static AxesHolder CADInterfaceToProfilerInterface(AxesGroup group)
        {
            var axes = new AxesHolder();
            var axesInGroup = group.GetAxesIndexes();
            foreach (int i in axesInGroup)
            {
                var adaAxis = group[i];
                var newAxis = new Axis066(adaAxis.Name, adaAxis.Index);
                var profiles = adaAxis.GetAllProfiles();
                foreach (var profile in profiles)
                {
                    // Profiles store distance as an int (ProfileData uses
                    // CustomSettings.DistanceToInt), so it is turned back into a double here.
                    double distance = CustomSettings.DistanceFromInt(profile.Distance);
                    var s = new Station066(distance, profile.Name);
                    // The profile index is carried as UniqueId so the station can be matched back
                    // to its profile.
                    s.UniqueId = profile.Index;
                    // A profile with no ground level line or no points gets no ground Level066;
                    // the station is still added.
                    if (profile.GroundLevel != null && profile.GroundLevel.Points != null)
                    {
                        // The level number comes from AppSettings, not from the LevelLine, whose
                        // Level the ProfileData constructor sets to -1.
                        int l = AppSettings.GroundlevelDefaultLevel;
                        string containerName = profile.GroundLevel.Name;
                        var level = new Level066(containerName, l);
                        // Only X and Y are copied; Z is dropped.
                        foreach (var point in profile.GroundLevel.Points) level.AddPoint(new Point2D(point.X, point.Y));
                        s.AddLevel(level);
                    }
                    if (profile.CrownOfTheRoad != null && profile.CrownOfTheRoad.Points != null)
                    {
                        int level = AppSettings.CrownOfTheRoadDefaultLevel;
                        string containerName = profile.CrownOfTheRoad.Name;
                        var l = new Level066(containerName, level);
                        foreach (var point in profile.CrownOfTheRoad.Points) l.AddPoint(new Point2D(point.X, point.Y));
                        s.AddLevel(l);
                    }
                    newAxis.AddStation(s);
                }

                axes.AddAxis(newAxis);
            }
            return axes;
        }
        public static void UpdateAxesFromProfiler(AxesHolder axes, AxesGroup group)
        {
            var newAxes = axes.GetAllAxes();
            foreach (var a in newAxes)
            {
                // The CAD axis is looked up by the profiler axis id, which came from adaAxis.Index
                // in CADInterfaceToProfilerInterface.
                var adaAxis = group[a.Id];
                var stations = a.GetStations();
                foreach (var s in stations)
                {
                    var p = adaAxis.GetProfile(s.Distance);
                    var levels = new List<LevelLine>();
                    var l = s.GetLevels();
                    foreach (var level in l)
                    {
                        var points = new List<Point3d>(level.Points.Count);
                        // The profiler holds 2D points, so Z is set to 0.
                        foreach (var point in level.Points) points.Add(new Point3d(point.X, point.Y, 0));
                        levels.Add(new LevelLine(level.LevelNumber, level.Name, points));
                    }
                    // AddOtherPoints ignores an empty list, so a station with no levels keeps its
                    // earlier other points, which are globalized already.
                    p.AddOtherPoints(levels);
                    // This must follow AddOtherPoints; only newly added lines are globalized.
                    if (levels.Count > 0)
                        p.GlobalizeOtherPoints();
                }
            }
        }
    }
}
