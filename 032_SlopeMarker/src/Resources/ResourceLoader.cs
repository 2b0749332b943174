/*
 * Reads the text of every embedded resource whose manifest name contains "<assembly
 * name>.Resources.TestGroups.". Results are sorted by full resource name and returned as file name
 * and content pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Lifetime;

namespace SlopeMarker.Resources
{
    class ResourceItem
    {
        public string FileName { get; set; }
        public string Content { get; set; }

        public ResourceItem(string fileName, string content)
        {
            this.FileName = fileName;
            this.Content = content;
        }
    }

    class ResourceLoader
    {
        public static IEnumerable<ResourceItem> LoadAll()
        {
            var list = new List<ResourceItem>();

            var a = System.Reflection.Assembly.GetExecutingAssembly();
            var assemblyName = a.GetName().Name;
            // Example: for an assembly named SlopeMarker, the resource
            // "SlopeMarker.Resources.TestGroups.a.json" yields the file name "a.json".
            var resourcePath = assemblyName + $".Resources.TestGroups.";
            // Ordinal-free OrderBy on the full names makes the returned order alphabetical, so it
            // stays stable between runs.
            var resources = a.GetManifestResourceNames()
                .Where(x => x.Contains(resourcePath))
                .OrderBy(x => x)
                .ToArray();

            foreach (var res in resources)
            {
                // Any exception while reading one resource drops only that resource; the loop
                // continues with the next.
                try
                {
                    var filename = res.Replace(resourcePath, "");

                    var stream = a.GetManifestResourceStream(res);
                    stream.Position = 0;

                    var text = new System.IO.StreamReader(stream).ReadToEnd();
                    list.Add(new ResourceItem(filename, text));
                }
                catch
                {

                }
            }

            return list;
        }
    }
}
