using System;
using System.Collections.Generic;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs
{
    /// <summary>
    /// A path type (RAP_RAP, SMP, SMP2_SMP, RAP_SMP_RAP, RAP_SMP2_SMP_RAP, ConnectionAP; base
    /// PathTypeBase): the rules for the points picked and the elements made of them.
    /// </summary>
    public interface IPathType : IPointsRuleCheck, ILoadedPointsManager
    {
        int GetElementIndex(double parameter);
    }

    /// <summary>
    /// The rules a point selection (Manual/Auto/ConnectionManualSelection) checks the picked points
    /// against.
    /// </summary>
    public interface IPointsRuleCheck
    {
        event Action<PointTypeChangedEventArgs> PointChanged;
        SupportedPoint MainPointType { get; }
        int MinimumPointsCount { get; }
        bool TerrainPointsUsed { get; set; }
        void SetState(PointSelectionState state);
        IEnumerable<DefaultPoint> InitializePoints(IEnumerable<Point3d> points);
        bool TrySetSmpFromDMP(IEnumerable<Point3d> terrain);
        bool TryUseTerrain(IEnumerable<Point3d> points);
        void SelectIndex(int index, SupportedPoint pt);
        void UnselectIndex(int index);
        bool CanUserSelectPoint(int index, SupportedPoint pt);
        bool CanUserUnselectPoint(int index);
        List<RuleCheckItem> CheckCurrentState();
        void AutoAssign();
        void AssignRemaining(SupportedPoint defaultPoint);
    }

    /// <summary>
    /// Turns the picked points into the loaded shaft and pipe points of the path.
    /// </summary>
    public interface ILoadedPointsManager
    {
        IEnumerable<ILoadedPoints> ProcessPoints();
    }
}
