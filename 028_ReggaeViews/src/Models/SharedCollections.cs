/*
 * Holds line type and font name lists in static settable properties shared across the process.
 */
using Reggae.Models.Properties;
using System.Collections.Generic;

namespace Reggae.Views.Models
{
    public class SharedCollections
    {
        public static IEnumerable<string> Linetypes { get; set; }
        public static IEnumerable<string> FontNames { get; set; }
    }
}
