// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's DatabaseServices overrule shapes: ObjectOverrule (erase), GripOverrule (grips),
// TransformOverrule (transform/explode), HighlightOverrule, and the grip/subentity types they take.
// DBObject/Entity call them through Runtime.Overrule.GetOverrules<T>; each default does the object's own work.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class ObjectOverrule : Runtime.Overrule
    {
        public virtual void Erase(DBObject dbObject, bool erasing) => dbObject.ErasePlain(erasing);
    }

    public abstract class TransformOverrule : Runtime.Overrule
    {
        public virtual void TransformBy(Entity entity, Matrix3d transform) => entity.TransformByPlain(transform);
        public virtual void Explode(Entity entity, DBObjectCollection entitySet) => entity.ExplodePlain(entitySet);
    }

    public abstract class HighlightOverrule : Runtime.Overrule
    {
        public virtual void Highlight(Entity entity, FullSubentityPath subId, bool highlightAll) => entity.HighlightPlain();
    }

    /// <summary>Grip editing: the stand-in's host has no grips, so the defaults collect and move nothing.</summary>
    public abstract class GripOverrule : Runtime.Overrule
    {
        public virtual void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags) { }
        public virtual void GetGripPoints(Entity entity, Point3dCollection gripPoints, IntegerCollection snapModes, IntegerCollection geometryIds) { }
        public virtual void MoveGripPointsAt(Entity entity, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags) { }
        public virtual void MoveGripPointsAt(Entity entity, IntegerCollection indices, Vector3d offset) { }
        public virtual void GetStretchPoints(Entity entity, Point3dCollection stretchPoints) { }
        public virtual void MoveStretchPointsAt(Entity entity, IntegerCollection indices, Vector3d offset) { }
    }

    public class GripData : Runtime.RXObject
    {
    }

    public class GripDataCollection : List<GripData>
    {
    }

    [System.Flags]
    public enum GetGripPointsFlags { GripPointsOnly = 1, CheckMultiFunctionalGrips = 2, DynamicDimMode = 4 }

    [System.Flags]
    public enum MoveGripPointsFlags { Osnapped = 1, Polar = 2, Otrack = 4, Zdir = 8, Keyboard = 16, DragModeOff = 32 }

    public struct FullSubentityPath
    {
        public FullSubentityPath(ObjectId[] objectIds) { ObjectIds = objectIds; }
        public ObjectId[] ObjectIds { get; }
    }
}
