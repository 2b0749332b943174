/*
 * Keeps one station's numbered level lines, plus three selections that every station shares
 * through static fields: ground level, humus line and crown of the road, each -1 when unset.
 * Instances add and remove Levelline objects keyed by level number. The setters check that the key
 * exists on the calling instance before writing the shared value, and the getters look that shared
 * key up in their own dictionary. RefreshLevellines walks every station of every axis from
 * Provider to find the level numbers present on all of them, and marks which of those can serve as
 * crown. The result is cached until an add or remove clears the valid flag. NullStationLevel keeps
 * its selections per instance instead of in the shared fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format066Holder;
using Profiler.Drawing;
using Profiler.Settings;
using Profiler.Select;

namespace Profiler.Construction {

    /// <summary>
    /// Computated profile level and the ground-level which represents the work-level.
    /// </summary>
    public class Level : IDrawable {
        /// <summary> Ground-level "pultrub (0.0) bodu" </summary>
        private static int crownOfTheRoad = -1;
        /// <summary> Actual Ground-Level </summary>
        private static int groundLevel = -1;
        /// <summary> Actual Humus-level </summary>
        private static int humusLine = -1;

        /// <summary>
        /// Cache flag for RefreshLevellines. Any AddLevelline or RemoveLevelline call on any
        /// instance clears it, and only a completed refresh sets it again.
        /// </summary>
        private static bool areLevellinesValid = false;

        /// <summary>
        /// Level numbers usable as crown of the road, rebuilt by RefreshLevellines; only the sorted
        /// keys are returned, the bool values are never read.
        /// </summary>
        private static SortedDictionary<int, bool> levellinesForCOTR = new SortedDictionary<int, bool>();
        /// <summary>
        /// Level numbers present on every station, offered for ground level and humus line; filled
        /// with false values, so only the keys matter.
        /// </summary>
        private static SortedDictionary<int, bool> levellinesForGLAndHL = new SortedDictionary<int, bool>();

        /// <summary> Levellines of this level </summary>
        protected SortedDictionary<int, Levelline> levellines = new SortedDictionary<int, Levelline>();
        /// <summary>
        /// Index within the crown line's points of the point whose X is zero.
        /// GetCrownOfTheRoadPoints reads the points on both sides of it, so that call needs an
        /// index of at least 1 and at most the point count minus 2.
        /// </summary>
        protected int crownOfTheRoadAxisPointIndex { get; set; }

        public Level() {

        }

        /// <summary>
        /// The Is*Set flags treat only -1 as unset, while the Get* line getters below require a
        /// value of 0 or more.
        /// </summary>
        public static bool IsGroundLevelSet {
            get {
                return groundLevel != -1;
            }
        }

        public static bool IsCrownOfTheRoadSet {
            get {
                return crownOfTheRoad != -1;
            }
        }

        public static bool IsHumusLineSet {
            get {
                return humusLine != -1;
            }
        }

        /// <summary>
        /// Raw shared level number, -1 when unset; it is not checked against any particular
        /// station's lines.
        /// </summary>
        public static int Groundlevel {
            get {
                return groundLevel;
            }
        }

        public static int CrownOfTheRoad {
            get {
                return crownOfTheRoad;
            }
        }

        public static int HumusLevel {
            get {
                return humusLine;
            }
        }

        /// <summary>
        /// Draws only the lines whose number Selection reports as displayed, in ascending level
        /// order because the dictionary is sorted.
        /// </summary>
        public virtual void Draw(IDrawer drawer) {
            foreach (var lineNumber in this.levellines.Keys) {
                if (Selection.IsLevellineDisplayed(lineNumber)) {
                    this.levellines[lineNumber].Draw(drawer);
                }
            }
        }

        /// <summary>
        /// The static value is assigned after the check, so a level this station lacks throws and
        /// leaves the shared ground level as it was; -1 clears it.
        /// </summary>
        public virtual void SetGroundLevel(int level) {
            if (level != -1 && !this.levellines.ContainsKey(level)) {
                throw new Exception("Select existing levelline");
            }
            groundLevel = level;
        }

        /// <summary>
        /// Same order as SetGroundLevel: the shared humus line is changed only after the existence
        /// check has passed.
        /// </summary>
        public virtual void SetHumusLine(int level) {
            if (level != -1 && !this.levellines.ContainsKey(level)) {
                throw new Exception("Select existing levelline");
            }
            humusLine = level;
        }
        
        /// <summary>
        /// Sets the shared crown level for all stations once this station has it, then finds this
        /// station's axis point. If no point has X at zero, the index ends up equal to the point count.
        /// </summary>
        public virtual void SetCrownOfTheRoad(int level) {
            if (level != -1 && !this.levellines.ContainsKey(level)) {
                throw new Exception("Select existing levelline");
            }
            // The shared value is written before the scan below, so only this instance gets its
            // crownOfTheRoadAxisPointIndex recomputed; other stations keep theirs.
            crownOfTheRoad = level;
            if (level == -1) {
                return;
            }

            // Linear scan for the first point whose X passes IsZero; for points at X -3, 0, 3 the
            // loop returns with index 1.
            List<Point2D> thisPoints = this.levellines[level].GetPoints();
            this.crownOfTheRoadAxisPointIndex = 0;
            foreach (Point2D point in thisPoints) {
                if (point.X.IsZero()) {
                    return;
                }
                this.crownOfTheRoadAxisPointIndex++;
            }
        }

        /// <summary>
        /// Reads the shared selection from this station's own dictionary, so a station lacking that
        /// level throws KeyNotFoundException instead of returning null; null comes back only when
        /// nothing is selected.
        /// </summary>
        public virtual Levelline GetGroundlevel() {
            if (groundLevel >= 0) {
                return this.levellines[groundLevel];
            }
            return null;
        }

        public virtual Levelline GetHumusline() {
            if (humusLine >= 0) {
                return this.levellines[humusLine];
            }
            return null;
        }

        public virtual Levelline GetCrownOfTheRoad() {
            if (crownOfTheRoad >= 0) {
                return this.levellines[crownOfTheRoad];
            }
            return null;
        }

        /// <summary>
        /// Returns the axis point with its two neighbours. For points at X -3, 0, 3 and index 1,
        /// all three come back in order; an index of 0 or the last index would fall outside the
        /// list.
        /// </summary>
        public virtual List<Point2D> GetCrownOfTheRoadPoints() {
            if (crownOfTheRoad >= 0) {
                List<Point2D> outList = new List<Point2D>(3);
                List<Point2D> levellinePoints = this.GetCrownOfTheRoad().GetPoints();
                outList.Add(levellinePoints[this.crownOfTheRoadAxisPointIndex - 1]);
                outList.Add(levellinePoints[this.crownOfTheRoadAxisPointIndex]);
                outList.Add(levellinePoints[this.crownOfTheRoadAxisPointIndex + 1]);

                return outList;
            }

            return null;
        }

        public virtual List<Point2D> GetLevellinePoints(int level) {
            if (!this.levellines.ContainsKey(level)) {
                throw new Exception("Requested level doesn't exist");
            }
            return this.levellines[level].GetPoints();
        }

        public virtual Levelline GetLevelline(int level) {
            if (!this.levellines.ContainsKey(level)) {
                throw new Exception("Levelline " + level.ToString() + " doesn't exist!");
            }
            return this.levellines[level];
        }

        public virtual bool DoesLevellineExist(int level) {
            return this.levellines.ContainsKey(level);
        }

        /// <summary>
        /// Rejects an empty point list, then delegates with a default name:
        /// BasicObjectsNames.DefaultLevellineName, a space, and the level number. Level 5, for
        /// example, gets that name followed by " 5". The cache flag is cleared even when the call
        /// throws.
        /// </summary>
        public virtual void AddLevelline(int level, List<Point2D> points) {
            areLevellinesValid = false;
            if (points.Count < 1) {
                throw new Exception("Ahoj programátore, todle jsi polámal. Pokud chceš ocenění, dej mi vědět :D");
            }
            this.AddLevelline(level, points, string.Concat(BasicObjectsNames.DefaultLevellineName, " ", level.ToString()));
        }

        /// <summary>
        /// Add levelline to level
        /// </summary>
        /// <param name="level">Level of the line</param>
        /// <param name="points">List of the points which lies on the line</param>
        /// <param name="name">User-friendly name</param>
        public virtual void AddLevelline(int level, List<Point2D> points, string name) {
            areLevellinesValid = false;
            if (points.Count < 1) {
                throw new Exception("Ahoj programátore, todle jsi polámal. Pokud chceš ocenění, dej mi vědět :D");
            }
            // SortedDictionary.Add throws ArgumentException if the level number is already
            // present, so each level can be added only once per station.
            this.levellines.Add(level, new Levelline(level, name, points));
        }

        /// <summary>
        /// Removing a missing level changes no dictionary but still invalidates the cache. The
        /// shared selections are not reset, so removing a selected level leaves its number in the
        /// static fields.
        /// </summary>
        public virtual void RemoveLevelline(int level) {
            areLevellinesValid = false;
            if (this.levellines.ContainsKey(level)) {
                this.levellines.Remove(level);
            }
            // Drops the number from the cached candidate lists right away; the next Get call
            // rebuilds them anyway because the flag is now false.
            if (levellinesForCOTR.ContainsKey(level)) {
                levellinesForCOTR.Remove(level);
            }
            if (levellinesForGLAndHL.ContainsKey(level)) {
                levellinesForGLAndHL.Remove(level);
            }
        }

        /// <summary>
        /// Draw helpers for the three selections; each draws nothing when its getter returns null.
        /// </summary>
        internal virtual void DrawCrownOfTheRoad(IDrawer drawer) {
            Levelline line = this.GetCrownOfTheRoad();
            if (line != null) {
                line.Draw(drawer);
            }
        }

        internal virtual void DrawGroundLevel(IDrawer drawer) {
            Levelline line = this.GetGroundlevel();
            if (line != null) {
                line.Draw(drawer);
            }
        }

        internal virtual void DrawHumusLine(IDrawer drawer) {
            Levelline line = this.GetHumusline();
            if (line != null) {
                line.Draw(drawer);
            }
        }

        /// <summary>
        /// Returns a new list in ascending level order holding the same Levelline objects.
        /// </summary>
        internal virtual List<Levelline> GetAllLevellines() {
            return this.levellines.Values.ToList();
        }

        /// <summary>
        /// Rebuilds the candidate cache if it is stale, then returns a sorted copy of its keys.
        /// </summary>
        public static List<int> GetLevellinesForCOTR() {
            RefreshLevellines();
            return levellinesForCOTR.Keys.ToList();
        }

        public static List<int> GetLevellinesForGLAndHL() {
            RefreshLevellines();
            return levellinesForGLAndHL.Keys.ToList();
        }

        /// <summary>
        /// Runs two passes over all stations. The first keeps only the level numbers that the first
        /// station has and every later station also has. The second rejects a level for crown use
        /// unless, on each station, its first point with X exactly zero has a point with negative X
        /// before it and one with positive X after it.
        /// </summary>
        private static void RefreshLevellines() {
            if (areLevellinesValid) return;
            Dictionary<int, bool> allLevels = new Dictionary<int, bool>();
            List<int> levelKeys = new List<int>();

            // True once the first station has been seen. That station seeds allLevels and
            // levelKeys; later stations can only remove numbers.
            bool firstStation = false;
            foreach (Axis axis in Provider.Instance.GetAllAxes()) {
                foreach (Station station in axis.GetAllStations()) {
                    if (!firstStation) {
                        foreach (Levelline item in station.GetAllLevellines()) {
                            allLevels.Add(item.Level, true);
                            levelKeys.Add(item.Level);
                        }
                        firstStation = true;
                    } else {
                        foreach (int level in levelKeys) {
                            // Iterates levelKeys rather than allLevels, so the dictionary is never
                            // modified while it is being enumerated; the ContainsKey guard makes a
                            // second removal of the same number harmless.
                            if (!station.StationLevel.DoesLevellineExist(level) && allLevels.ContainsKey(level)) {
                                allLevels.Remove(level);
                            }
                        }
                    }
                  firstStation = true;
                }
            }
            // Snapshot of the surviving keys, taken so values in allLevels can change inside the
            // loop. levels[i] and allLevels.Count stay in step because no key is added or removed
            // after this point.
            int[] levels = allLevels.Keys.ToArray();
            
            foreach (Axis axis in Provider.Instance.GetAllAxes()) {
                foreach (Station station in axis.GetAllStations()) {
                    for(int i = 0; i < allLevels.Count; i++) {
                        // After the first pass every station has these levels, so
                        // GetLevellinePoints does not throw here.
                        List<Point2D> line = station.StationLevel.GetLevellinePoints(levels[i]);
                        // j becomes the index of the first point with X exactly 0.0, or the point
                        // count if there is none. This search uses exact comparison, while the
                        // neighbour test below uses IsZero.
                        int j = 0;
                        foreach (Point2D p in line) {
                            if (p.X == 0.0d) {
                                break;
                            }
                            j++;
                        }
                        // A missing zero point, or one at the first or last position, leaves no
                        // neighbour on one side. With 4 points, for example, j of 0, 3 or 4 each
                        // reject the level.
                        if (j == 0 || j >= line.Count - 1) {
                            allLevels[(levels[i])] = false;
                        } else if(allLevels[levels[i]]) {
                            // Accepts only a sign change across the zero point, such as X values
                            // -2.5, 0, 2.5.
                            if (line[j-1].X < 0 && line[j].X.IsZero() && line[j+1].X > 0) {

                            } else {
                                allLevels[(levels[i])] = false;
                                // Stores j on the station only when the rejected level is the
                                // selected crown, so another level's index never replaces the
                                // crown's axis point index.
                                if (levels[i] == crownOfTheRoad) station.StationLevel.crownOfTheRoadAxisPointIndex = j;
                            }
                        }
                    }
                }
            }
            // Fresh dictionaries replace the old ones, so removed levels and stale candidates are
            // dropped together.
            levellinesForCOTR = new SortedDictionary<int, bool>();
            levellinesForGLAndHL = new SortedDictionary<int, bool>();
            foreach(KeyValuePair<int, bool> kvp in allLevels) {
                if (kvp.Value) {
                    levellinesForCOTR.Add(kvp.Key, true);
                }
                // Every level common to all stations goes into the ground and humus list, whatever
                // its crown result.
                levellinesForGLAndHL.Add(kvp.Key, false);
            }
            areLevellinesValid = true;
        }

        /// <summary>
        /// Resets all three shared selections to -1 and empties both candidate lists.
        /// areLevellinesValid is not changed here, so whether the next Get call rebuilds depends on
        /// that flag.
        /// </summary>
        internal static void Dispose() {
            humusLine = crownOfTheRoad = groundLevel = -1;
            levellinesForCOTR = new SortedDictionary<int, bool>();
            levellinesForGLAndHL = new SortedDictionary<int, bool>();
        }
    }

    /// <summary>
    /// Represents the level in case of non-existent station
    /// </summary>
    public class NullStationLevel : Level {
        /// <summary>
        /// Per-instance selections that shadow the base class's static ones, so setting them here
        /// never changes the levels shared by real stations.
        /// </summary>
        private int groundLevel;
        private int humusLine;
        private int crownOfTheRoad;

        /// <summary>
        /// The set flags decide whether the getters return a line; a level number stays stored
        /// after its flag is cleared.
        /// </summary>
        private bool glSet;
        private bool hlSet;
        private bool cotrSet;

        public override void AddLevelline(int level, List<Point2D> points, string name) {
            // Unlike the base version, a repeated level is silently ignored, empty point lists are
            // accepted and the cache flag is left alone.
            if (levellines.ContainsKey(level)) return;
            this.levellines.Add(level, new Levelline(level, name, points));
        }

        /// <summary>
        /// No existence check is made here, and the axis index is fixed at 1, so reading the crown
        /// points through this instance takes points 0, 1 and 2 of its crown line.
        /// </summary>
        public override void SetCrownOfTheRoad(int level) {
            if (level > -1) {
                this.cotrSet = true;
            } else {
                this.cotrSet = false;
            }
            this.crownOfTheRoad = level;
            this.crownOfTheRoadAxisPointIndex = 1;
        }
        public override void SetGroundLevel(int level) {
            if (level > -1) {
                this.glSet = true;
            } else {
                this.glSet = false;
            }
            this.groundLevel = level;
        }
        public override void SetHumusLine(int level) {
            if (level > -1) {
                this.hlSet = true;
            } else {
                this.hlSet = false;
            }
            this.humusLine = level;
        }
        /// <summary>
        /// Clears the matching set flags before the base removal, so the getters return null
        /// instead of looking up a removed key.
        /// </summary>
        public override void RemoveLevelline(int level) {
            if (this.groundLevel == level) {
                this.glSet = false;
            }
            if (this.humusLine == level) {
                this.hlSet = false;
            }
            if (this.crownOfTheRoad == level) {
                this.cotrSet = false;
            }
            base.RemoveLevelline(level);
        }

        /// <summary>
        /// Looks up this instance's own level number, not the shared one.
        /// </summary>
        public override Levelline GetCrownOfTheRoad() {
            if (!this.cotrSet) {
                return null;
            }
            return this.levellines[this.crownOfTheRoad];
        }

        public override Levelline GetGroundlevel() {
            if (!this.glSet) {
                return null;
            }
            return this.levellines[this.groundLevel];
        }

        public override Levelline GetHumusline() {
            if (!this.hlSet) {
                return null;
            }
            return this.levellines[this.humusLine];
        }
    }
}
