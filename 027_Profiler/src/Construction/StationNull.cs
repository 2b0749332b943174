/*
 * Builds a placeholder station on Provider.NullAxis whose level data is a NullStationLevel holding
 * three fixed level lines at levels 0, 1 and 2. These are then set as crown of the road, ground
 * level and humus line in that order.
 */
using Format066Holder;
using Profiler.Drawing;
using Profiler.Enums;
using System.Collections.Generic;

namespace Profiler.Construction {
    public class StationNull : Station {

        public StationNull() : base(new ID(Provider.NullAxis.MyId, 0, "", DisplaySide.MIDDLE), Provider.NullAxis) {
            StationLevel = new NullStationLevel();
            StationLevel.AddLevelline(0, new List<Point2D>() { new Point2D(-5, 0), new Point2D(0, 0), new Point2D(5, 0) }, "Test 0");
            SetCrownOfTheRoad(0);
            StationLevel.AddLevelline(1, new List<Point2D>() { new Point2D(-4, 3), new Point2D(0, 3), new Point2D(3, -1) }, "Test 1");
            SetGroundLevel(1);
            StationLevel.AddLevelline(2, new List<Point2D>() { new Point2D(-4, 2), new Point2D(0, 2), new Point2D(3, -2) }, "Test 2");
            SetHumusLine(2);
        }



    }
}
