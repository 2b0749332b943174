using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Commands
{
    /// <summary>How one level line (or, as level line -1, the crown of the road) of an axis is labelled.</summary>
    public class LevellineLabelSettings
    {
        public string Name { get; set; }
        public bool Display { get; set; }
        public LabelType Type { get; set; }
        public double TextSize { get; set; }
    }

    /// <summary>
    /// The cross-section label settings of every axis of the drawing (123QSLabel): the axes by id
    /// and name, each with its level lines' settings, and the decimal places of ratio and percent
    /// labels.
    /// </summary>
    public class LabelSettingsHolder
    {
        readonly Dictionary<int, string> axes = new Dictionary<int, string>();
        readonly Dictionary<int, Dictionary<int, LevellineLabelSettings>> levellines = new Dictionary<int, Dictionary<int, LevellineLabelSettings>>();

        public int NumberOfDecimalPlacesForRatio { get; set; }
        public int NumberOfDecimalPlacesForPercent { get; set; }

        public IEnumerable<KeyValuePair<int, string>> Axes => axes;

        public void AddAxis(int axisId, string name)
        {
            axes[axisId] = name;
            if (!levellines.ContainsKey(axisId))
                levellines.Add(axisId, new Dictionary<int, LevellineLabelSettings>());
        }

        public void AddLevelline(int axisId, int levelline)
        {
            if (!levellines[axisId].ContainsKey(levelline))
                levellines[axisId].Add(levelline, new LevellineLabelSettings());
        }

        /// <summary>The settings of the level line, or null when the axis has no such line.</summary>
        public LevellineLabelSettings this[int axisId, int levelline] =>
            levellines.TryGetValue(axisId, out var lines) && lines.TryGetValue(levelline, out var settings) ? settings : null;

        /// <summary>The level lines of the axis (none for an axis not read).</summary>
        public List<int> GetAllLevellines(int axisId) =>
            levellines.TryGetValue(axisId, out var lines) ? lines.Keys.ToList() : new List<int>();
    }
}
