/*
 * Holds one station's levels in insertion order plus a map from level number to list index, so
 * GetLevel finds a level by number without scanning and returns null if it is absent.
 */
using System.Collections.Generic;

namespace Format066Holder
{
    public class Station066
    {
        public string Name
        {
            get;
            private set;
        }

        private List<Level066> levels = new List<Level066>();

        /// <summary>
        /// Maps each level number to its index in levels. GetLevels hands out the list itself, so
        /// changes made through it leave this map stale.
        /// </summary>
        private Dictionary<int, int> levelsLevelIndexConnection;

        public Station066(double distance)
        {
            Distance = distance;
            levelsLevelIndexConnection = new Dictionary<int, int>();
            Name = "";
        }

        public Station066(double distance, string name)
            : this(distance)
        {
            Name = name;
        }

        public double Distance
        {
            get;
            set;
        }

        public int UniqueId
        {
            get;
            set;
        }

        public Level066 GetLevel(int level)
        {
            if (!levelsLevelIndexConnection.ContainsKey(level))
            {
                return null;
            }
            return levels[levelsLevelIndexConnection[level]];
        }

        /// <summary>
        /// Level numbers must be unique per station, because Dictionary.Add throws on a repeated
        /// number.
        /// </summary>
        public void AddLevel(Level066 level)
        {
            levels.Add(level);
            levelsLevelIndexConnection.Add(level.LevelNumber, levels.Count - 1);
        }

        public List<Level066> GetLevels()
        {
            return levels;
        }

        /// <summary>
        /// After the removal, every mapped index above the removed one moves down by one; for
        /// example, levels 3, 7 and 9 at indexes 0, 1 and 2 leave 9 at index 1 once 7 is removed.
        /// The loop walks a copy of the keys because it changes the dictionary as it goes.
        /// </summary>
        public void RemoveLevel(int level)
        {
            if (levelsLevelIndexConnection.ContainsKey(level))
            {
                int index = levelsLevelIndexConnection[level];
                levels.RemoveAt(index);
                levelsLevelIndexConnection.Remove(level);
                foreach (var key in new List<int>(levelsLevelIndexConnection.Keys))
                {
                    if (levelsLevelIndexConnection[key] > index)
                    {
                        levelsLevelIndexConnection[key]--;
                    }
                }
            }
        }

        public void ClearLevels()
        {
            levels.Clear();
            levelsLevelIndexConnection.Clear();
        }
    }
}
