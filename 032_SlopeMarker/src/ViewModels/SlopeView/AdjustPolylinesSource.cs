/*
 * Holds the left and right curve ids handed to the adjust-polylines dialog. The dialog may swap
 * them through SwitchLeftRight. Create stores the ids as given and opens a transaction only to
 * check that both are curves, throwing NotSupportedException otherwise.
 */
using System;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.ViewModels.SlopeView
{
    public class AdjustPolylinesSource
    {
        public ObjectId LeftId { get; private set; }
        public ObjectId RightId { get; private set; }

        private AdjustPolylinesSource() { }

        public static AdjustPolylinesSource Create(Document doc, ObjectId leftCurveId, ObjectId rightCurveId)
        {
            var returnObject = new AdjustPolylinesSource
            {
                LeftId = leftCurveId,
                RightId = rightCurveId
            };

            using (var tr = doc.StartTransaction())
            {
                var leftObj = tr.GetObjectRead<Entity>(leftCurveId);
                var rightObj = tr.GetObjectRead<Entity>(rightCurveId);

                if (leftObj is Curve c1 && rightObj is Curve c2)
                {

                }
                else
                {
                    throw new NotSupportedException("AdjustPolylines requires object of type curve!");
                }
            }
            return returnObject;
        }

        /// <summary>
        /// The caller reads LeftId and RightId back afterwards, so a swap here changes which curve
        /// is treated as left.
        /// </summary>
        public void SwitchLeftRight()
        {
            var temp = LeftId;
            LeftId = RightId;
            RightId = temp;
        }
    }
}
