/*
 * Converts AutoCAD polylines into the PolylineDataBase model and serializes them to JSON with
 * Json.NET. GetPolylineData maps Polyline, Polyline2d and Polyline3d to PolylineData,
 * PolylineData2d and PolylineData3d, converting points with FromCADPoint. The pair and single
 * methods build names from the pair index and serialize with the shared JsonSettings. These
 * settings embed type names, so a reader can restore the concrete subclass behind the abstract
 * base. GetSample builds a fixed three-item list to show the JSON shape.
 */
using CadPlugin.Common;
using Newtonsoft.Json;
using SlopeMarker.Samples.Create.Model;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.PolylineReader
{
    class PrintPolylineJson
    {
        /// <summary>
        /// Serializes one instance of each model subclass with placeholder coordinates. The result
        /// shows the expected JSON layout.
        /// </summary>
        public static string GetSample()
        {
            var source = new System.Collections.Generic.List<PolylineDataBase>();

            source.Add(new PolylineData()
            {
                Vertices = new PolylineVertex2d[] {
                    new PolylineVertex2d(new MyUtilities.Geometry.Point2d(1.23, 5.6789)),
                    new PolylineVertex2d(new MyUtilities.Geometry.Point2d(1.23, 5.6789))
                }
            });

            source.Add(new PolylineData2d()
            {
                Name = "name",
                Vertices = new PolylineVertex2d[] {
                    new PolylineVertex2d(new MyUtilities.Geometry.Point2d(1.23, 5.6789)),
                    new PolylineVertex2d(new MyUtilities.Geometry.Point2d(1.23, 5.6789))
                }
            });

            source.Add(new PolylineData3d()
            {
                Vertices = new MyUtilities.Geometry.Point3d[] {
                    new MyUtilities.Geometry.Point3d(1.23, 4.567, 12.342),
                }
            });

            // Auto writes a `$type` entry only where the runtime type differs from the declared
            // type. Here that covers the list elements, which are declared as PolylineDataBase.
            var settings = new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Formatting = Newtonsoft.Json.Formatting.Indented
            };

            return JsonConvert.SerializeObject(source, settings);
        }

        /// <summary>
        /// This is a public, mutable static shared by both serializing methods.
        /// TypeNameHandling.All writes `$type` for every object, not only for polymorphic ones.
        /// </summary>
        public static JsonSerializerSettings JsonSettings = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.All,
            Formatting = Newtonsoft.Json.Formatting.Indented
        };

        public static string GetPolylinePairString(
            TransactionWrapper tw,
            int pairIndex,
            Curve c1,
            Curve c2)
        {
            // Example: pairIndex 3 gives the names "P3_1" and "P3_2", and both items get PairId 3.
            string prefix = $"P{pairIndex}_";
            var data1 = GetPolylineData(tw, pairIndex, prefix + "1", c1);
            var data2 = GetPolylineData(tw, pairIndex, prefix + "2", c2);

            var c1Str = JsonConvert.SerializeObject(data1, JsonSettings);
            var c2Str = JsonConvert.SerializeObject(data2, JsonSettings);
            // Returns two JSON objects separated by a comma and CRLF, not wrapped in an array. A
            // caller can place the result inside a larger JSON array.
            return string.Join(",\r\n", new string[] { c1Str, c2Str });
        }

        public static string GetSinglePolylineString(
            TransactionWrapper tw,
            int pairIndex,
            Curve c)
        {
            // A single curve gets no suffix, for example "P3".
            string prefix = $"P{pairIndex}";
            var data = GetPolylineData(tw, pairIndex, prefix, c);

            return JsonConvert.SerializeObject(data, JsonSettings);
        }

        private static PolylineDataBase GetPolylineData(
            TransactionWrapper tw,
            int pairId,
            string name, Entity e)
        {
            // Stays null for entity types other than the three handled ones. Json.NET then
            // serializes it as `null`.
            PolylineDataBase data = null;


            if (e is Polyline polyline)
            {
                data = new PolylineData()
                {
                    Elevation = polyline.Elevation,
                    Name = name,
                    IsOpened = !polyline.Closed,
                    PairId = pairId,
                    Vertices = polyline
                        .GetVertices(true)
                        .Select(x => new PolylineVertex2d(
                            x.Point.FromCADPoint(),
                            x.Bulge,
                            x.StartWidth,
                            x.EndWidth))
                        .ToArray()
                };
            }
            else if(e is Polyline2d polyline2d)
            {
                data = new PolylineData2d()
                {
                    Elevation = polyline2d.Elevation,
                    Name = name,
                    IsOpened = !polyline2d.Closed,
                    PairId = pairId,
                    Vertices = polyline2d
                        .GetVertices(tw, true)
                        .Select(x => new PolylineVertex2d(x.Point.FromCADPoint(), x.Bulge, x.StartWidth, x.EndWidth))
                        .ToArray()
                };
            }
            else if(e is Polyline3d polyline3d)
            {
                // No Elevation is set for 3D polylines, because each converted point keeps its own
                // Z.
                data = new PolylineData3d()
                {
                    Name = name,
                    IsOpened = !polyline3d.Closed,
                    PairId = pairId,
                    Vertices = polyline3d
                        .GetPoints(tw)
                        .Select(x => CADGraphicsConverter.FromCADPoint(x))
                        .ToArray(),
                };
            }

            return data;
        } 
    }
}
