using System;
using AxisCad;

namespace Klotoida.Axis
{
    /// <summary> A straight element of an axis. It keeps the LineInfo it is given (not a copy). </summary>
    [Serializable]
    public class LineEntity : Entity
    {
        public LineInfo line;

        public LineEntity(LineInfo lineInfo)
        {
            line = lineInfo;
            entityType = EntityType.Line;
        }
    }
}
