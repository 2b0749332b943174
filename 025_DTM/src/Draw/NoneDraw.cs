using DTM.Save;
using Autodesk.AutoCAD.Geometry;

namespace DTM.Draw
{
    /// <summary>Draw type "Keine": the model is not drawn.</summary>
    public class NoneDraw : DrawBase
    {
        public override void Draw(DtmObject dtmObject)
        {
        }

        public override void FlipEdge(DtmObject dtmObject, Point2d clickPoint, long handle)
        {
        }

        public override void GetMemento(MementoDtmObject memento)
        {
        }

        public override void SetMemento(MementoDtmObject memento)
        {
        }
    }
}
