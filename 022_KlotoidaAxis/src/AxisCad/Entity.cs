using System;

namespace AxisCad
{
    public enum EntityType
    {
        Line,
        Circle,
        Clothoide,
        EggClothoide,
    }

    /// <summary> An element of an axis; the axis keeps its elements in order from its start. </summary>
    [Serializable]
    public abstract class Entity
    {
        public EntityType entityType;
    }
}
