/*
 * Named, ordered list of an axis's profile points; the list is exposed read-only and grows only
 * through AddProfile.
 */
using System.Collections.Generic;

namespace FileConverter.Models.LandXML.Profiles
{
    internal class LandXMLProfileBlock
    {
        readonly List<LandXMLProfile> profiles = new List<LandXMLProfile>();
        public string Name { get; set; }
        public IReadOnlyList<LandXMLProfile> Profiles => profiles;

        public void AddProfile(LandXMLProfile p)
        {
            profiles.Add(p);
        }
    }
}
