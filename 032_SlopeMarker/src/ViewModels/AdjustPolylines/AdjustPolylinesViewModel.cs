using System;
using System.Windows.Input;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SlopeMarker.ViewModels.Core;
using SlopeMarker.ViewModels.SlopeView;

namespace SlopeMarker.ViewModels.AdjustPolylines
{
    /// <summary>
    /// The step before the calculation where the user checks which picked polyline is the left and
    /// which the right one: their start points are marked "L" and "R" in the drawing, and the two
    /// can be swapped. Dispose erases the marks.
    /// </summary>
    public class AdjustPolylinesViewModel : Notify, IDisposable
    {
        private readonly AdjustPolylinesSource source;
        private readonly Document doc;
        private ObjectId[] marks = new ObjectId[0];

        public ICommand CommandSwitchLeftRight { get; }

        public AdjustPolylinesViewModel(AdjustPolylinesSource source, Document doc)
        {
            this.source = source;
            this.doc = doc;
            CommandSwitchLeftRight = new RelayCommand(SwitchLeftRight);
            DrawMarks();
        }

        public void SwitchLeftRight()
        {
            source.SwitchLeftRight();
            DrawMarks();
        }

        private void DrawMarks()
        {
            using (var tw = doc.StartTransaction())
            {
                EraseMarks(tw);
                marks = new[] { Mark(tw, source.LeftId, "L"), Mark(tw, source.RightId, "R") };
            }
        }

        private static ObjectId Mark(TransactionWrapper tw, ObjectId curveId, string text)
        {
            var curve = tw.GetObjectRead<Curve>(curveId);
            var mark = tw.CreateEntity<DBText>();
            mark.Position = curve.StartPoint;
            mark.Height = 1;
            mark.TextString = text;
            return mark.Id;
        }

        private void EraseMarks(TransactionWrapper tw)
        {
            foreach (var id in marks)
                tw.GetObjectWrite<Entity>(id).Erase();
            marks = new ObjectId[0];
        }

        public void Dispose()
        {
            using (var tw = doc.StartTransaction())
                EraseMarks(tw);
        }
    }
}
