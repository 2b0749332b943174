/*
 * Fills gaps where no partner point was found for a short line. Callers report missing start
 * points through NotFoundPoint. The next FoundPoint call draws one line from each stored point to
 * points spaced evenly on the second curve. They run between the previous found line's end and the
 * new one. The stored points are then cleared, and that end becomes the new reference distance.
 */
using CadPlugin.Common;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Services;
internal class NoLineFixService
{
    static string Layer = "1234_NoLine_fix";
    readonly List<Point3d> _points = new();
    double _lastDistance { get; set; }
    Curve _pl1 { get; }
    Curve _pl2 { get; }
    TransactionWrapper _tw { get; }
    public NoLineFixService(TransactionWrapper tw, Curve pl1, Curve pl2)
    {
        _pl1 = pl1;
        _pl2 = pl2;
        _tw = tw;

        CADLayerHelper.AddLayerIfDoesntExist(tw.Db, Layer);
    }

    public List<Line> FoundPoint(Line shortLine)
    {
        var lines = DrawMissing(shortLine);
        // Updated only after drawing, because DrawMissing needs the previous found distance. It
        // starts at 0.
        _lastDistance = _pl2.GetDistAtPoint(shortLine.EndPoint);
        return lines;
    }

    public void NotFoundPoint(Point3d p) => _points.Add(p);

    List<Line> DrawMissing(Line line)
    {
        var lines = new List<Line>();

        if (!_points.Any()) return lines;

        var distance2 = _pl2.GetDistAtPoint(line.EndPoint);
        // Dividing by count + 2 keeps the generated ends strictly between the two found lines.
        // With last 10, new 22 and 2 points, the step is 12/4 = 3, giving ends at 13 and 16.
        var total = (distance2 - _lastDistance) / (_points.Count + 2);
        var current = _lastDistance + total;

        for (int i = 0; i < _points.Count; i++)
        {
            var pt = _points[i];
            var pt2 = _pl2.GetPointAtDist(current);

            var l = _tw.CreateEntity<Line>(Layer);
            l.StartPoint = pt;
            l.EndPoint = pt2;

            lines.Add(l);
            current += total;
        }


        // Cleared so the same points are not drawn again at the next found line.
        _points.Clear();

        return lines;
    }


}
