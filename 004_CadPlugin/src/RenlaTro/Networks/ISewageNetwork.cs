using System.Collections.Generic;
using CadPlugin.RenlaTro.SewageElements;

namespace CadPlugin.RenlaTro.Networks
{
    /// <summary>
    /// What the drawing side reads of a network (written from its callers: CadDrawer, the layouts,
    /// labels and network lines); SewageNetwork implements it.
    /// </summary>
    public interface ISewageNetwork
    {
        int Id { get; }
        string Name { get; }
        Shaft GetShaft(int id);
        Pipe GetPipe(int id);
        Pipe GetPipeAny(int id);
        IEnumerable<SewageElement> GetAllElements();
        IEnumerable<SewageElement> GetMainPathElements();
        IEnumerable<Shaft> GetMainPathShafts();
        IEnumerable<Pipe> GetMainPathPipes();
        IEnumerable<Shaft> GetAllShafts();
        IEnumerable<Pipe> GetAllPipes();
        SewageElement GetPrevious(SewageElement el);
        SewageElement GetNext(SewageElement el);
    }

    /// <summary>
    /// Calculations on pipe segments (straight here: StraightPipeCalculationHelper; with arcs in the
    /// drawing: CADModels.PipeCalculationHelper), bound in the DI modules.
    /// </summary>
    public interface IPipeCalculatorHelper
    {
        CalculatedLength CalculateLength(PipeSegment segment);
        MyUtilities.Geometry.Point2d? GetIntersectionToLine(PipeSegment segment, MyUtilities.Geometry.Point2d pt, double k, double n);
        MyUtilities.Geometry.Point2d GetPointAtDistance2d(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d end, double bulge, double distance);
        double GetDistance2dAtPoint(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d end, double bulge, MyUtilities.Geometry.Point2d point);
        double GetDistance2dAtClosestPoint(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d end, double bulge, MyUtilities.Geometry.Point2d point);
        MyUtilities.Geometry.Point2d GetClosestPoint(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d end, double bulge, MyUtilities.Geometry.Point2d point);
        double GetBulge(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d middle, MyUtilities.Geometry.Point2d end);
        bool SplitAtDistance2d(double distance2d, Pipe pipeToSplit, Pipe newPipe);
    }
}
