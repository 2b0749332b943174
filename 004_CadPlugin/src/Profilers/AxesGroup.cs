using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Profilers
{
    /// <summary>
    /// The drawing's road axes with their cross-section profiles, as _Profiler reads them from the
    /// named objects and CadProfilerDataAdapter hands them to the profile editor and back.
    /// </summary>
    public class AxesGroup
    {
        private readonly SortedDictionary<int, SingleAxis> axes = new SortedDictionary<int, SingleAxis>();

        public SingleAxis this[int index]
        {
            get { return axes[index]; }
        }

        /// <summary>
        /// Adds the axis unless one with this index is there already (it is called once per
        /// section).
        /// </summary>
        public void AddAxis(int index, string name)
        {
            if (!axes.ContainsKey(index))
                axes.Add(index, new SingleAxis(index, name));
        }

        public SingleAxis GetAxis(int index)
        {
            return axes[index];
        }

        public List<int> GetAxesIndexes()
        {
            return axes.Keys.ToList();
        }

        /// <summary>
        /// Ends reading the drawing: every profile's lines are made relative to its axis point,
        /// as the editor takes them.
        /// </summary>
        public void FinishImport()
        {
            foreach (SingleAxis axis in axes.Values)
                foreach (ProfileData profile in axis.GetAllProfiles())
                    profile.Relativize();
        }
    }

    /// <summary>One road axis and its cross-section profiles.</summary>
    public class SingleAxis
    {
        private readonly List<ProfileData> profiles = new List<ProfileData>();

        public SingleAxis(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public int Index { get; }
        public string Name { get; }

        public void AddProfile(ProfileData profile)
        {
            profiles.Add(profile);
        }

        public List<ProfileData> GetAllProfiles()
        {
            return profiles;
        }

        /// <summary>The profile at the station (compared as CustomSettings.DistanceToInt).</summary>
        public ProfileData GetProfile(double distance)
        {
            int d = CustomSettings.DistanceToInt(distance);
            return profiles.FirstOrDefault(p => p.Distance == d);
        }
    }
}
