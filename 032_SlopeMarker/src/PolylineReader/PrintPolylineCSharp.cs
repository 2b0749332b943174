/*
 * Generates C# source text that rebuilds AutoCAD polylines as PolylineData, PolylineData2d or
 * PolylineData3d initializers, each passed to a `data.Add(...)` call. The public methods wrap one
 * or two curves in a braced block that first increments a `pairId` variable, which the surrounding
 * generated code must declare. Both curves of a pair therefore get the same PairId value.
 * GetPolylineString picks a template by the entity's runtime type and fills in one line per
 * vertex.
 */
using CadPlugin.Common;
using System;
using System.Linq.Expressions;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.PolylineReader
{
    class PrintPolylineCSharp
    {
        public static string GetPolylinePairString(
            TransactionWrapper tw,
            Curve c1,
            Curve c2)
        {
            var c1Str = GetPolylineString(tw, c1);
            var c2Str = GetPolylineString(tw, c2);

            // Doubled braces in the interpolated verbatim string become single literal braces, so
            // the two curve snippets end up in one C# block after the shared `pairId++`.
            var fullResult = $@"
			// Group ()
			pairId++;
			{{{c1Str}{c2Str}
			}}
";
            return fullResult;
        }

        public static string GetSinglePolylineString(
            TransactionWrapper tw,
            Curve c)
        {
            var cStr = GetPolylineString(tw, c);

            var fullResult = $@"
			// Single ()
			pairId++;
			{{
				{cStr}
			}}";
            return fullResult;
        }

        private static string GetPolylineString(TransactionWrapper tw, Entity e)
        {
            // String.Format templates also escape literal braces as `{{` and `}}`; `{0}` receives
            // the chosen object initializer.
            var template = @"
				data.Add({0}				);";

            // In template1 and template2, `{0}` is IsOpened, `{1}` is Elevation and `{2}` is the
            // block of vertex lines.
            var template1 = @"
					new PolylineData()
					{{
						Name = """",
						IsOpened = {0},
						Elevation = {1},
						PairId = pairId,
						Vertices = new []
						{{
{2}						}}
					}}";
            var template2 = @"
					new PolylineData2d()
					{{
						Name = """",
						IsOpened = {0},
						Elevation = {1},
						PairId = pairId,
						Vertices = new []
						{{
{2}						}}
					}}";
            // Each 2D vertex line carries X, Y, bulge, start width and end width in that order;
            // the Polyline and Polyline2d branches both use it.
            var vectxt = "\t\t\t\t\t\t\tnew PolylineVertex<Point2d>(new Point2d({0}, {1}), {2}, {3}, {4}),";

            var template3 = @"
					new PolylineData3d()
					{{
						Name = """",
						IsOpened = {0},
						PairId = pairId,
						Vertices = new []
						{{
{1}						}}
					}}";

            var vectxt3 = "\t\t\t\t\t\t\tnew Point3d({0}, {1}, {2}),";
            // Emits C# lowercase literals, because bool.ToString would give "True" or "False".
            Func<bool, string> b = value => value ? "true" : "false";

            var res2 = "";
            if (e is Polyline pl)
            {
                var sb = new StringBuilder();
                var vertices = pl.GetVertices(true);
                foreach (var v in vertices)
                {
                    var pt = v.Point;
                    var vtxt = string.Format(vectxt, pt.X, pt.Y, v.Bulge, v.StartWidth, v.EndWidth);
                    sb.AppendLine(vtxt);
                }

                // IsOpened is written as the negation of Closed, so a closed polyline becomes
                // `IsOpened = false`.
                res2 = string.Format(template1, b(!pl.Closed), pl.Elevation, sb) + "\n";
            }
            else if (e is Polyline2d pl2d)
            {
                var sb = new StringBuilder();
                var vertices = pl2d.GetVertices(tw, true);
                foreach (var v in vertices)
                {
                    var pt = v.Point;
                    var vtxt = string.Format(vectxt, pt.X, pt.Y, v.Bulge, v.StartWidth, v.EndWidth);
                    sb.AppendLine(vtxt);
                }

                res2 = string.Format(template2, b(!pl2d.Closed), pl2d.Elevation, sb) + "\n";
            }
            else if (e is Polyline3d pl3d)
            {
                var sb = new StringBuilder();
                var vertices = pl3d.GetPoints(tw);
                foreach (var v in vertices)
                {
                    var vtxt = string.Format(vectxt3, v.X, v.Y, v.Z);
                    sb.AppendLine(vtxt);
                }

                // The 3D template has no Elevation slot, since each Point3d line already carries
                // its own Z.
                res2 = string.Format(template3, b(!pl3d.Closed), sb) + "\n";
            }

            // For any entity other than the three handled types, res2 stays empty and only the
            // `data.Add(` wrapper is returned.
            return string.Format(template, res2);
        }

    }

}
