/*
 * Lets the user pick a polyline as the axis of an AxisSettingsData and briefly highlight it in the
 * drawing, from a modal WPF window. SelectAxisShow builds the model, binds it to an
 * AxisSelectionView and blocks until the window closes. The view's two commands run the editor
 * prompts below. The picked ObjectId is written straight into the passed data object, so the
 * caller sees the result after the window returns.
 */
using BrameFen.CADModels.CADHelpers;
using DTM.DTM.Views.ColorRangesModels;
using DTM.DTM.ViewModels;
using CadPlugin.Common;
using MyUtilities.Geometry;
using BrameFen.CADModels.AxisSettings;
using SharedUtilities;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using System.Drawing;
using Color = Autodesk.AutoCAD.Colors.Color;
using System.Windows.Input;

namespace BrameFen.Views.AxisSelectionModels
{
    public class AxisSelectionModel : Notify
    {
        bool _isAxisSelected;
        /// <summary>
        /// Document whose editor and database every prompt, transaction and erase runs against.
        /// </summary>
        private readonly Document doc;
        /// <summary>
        /// Shared with the caller and changed in place by Command_SelectAxis.
        /// </summary>
        private AxisSettingsData data;

        public ICommand SelectAxis { get; }
        public ICommand HighlightAxis { get; }

        /// <summary>
        /// Reads the flag from the data rather than from a stored id, so the notification raised
        /// after selection makes bindings re-read it.
        /// </summary>
        public bool IsAxisSelected => data.IsSelected;
        
        /// <summary>
        /// Private, so SelectAxisShow is the only way to create and show the model.
        /// </summary>
        private AxisSelectionModel(Document doc, AxisSettingsData data)
        {
            this.doc = doc;
            this.data = data;

            SelectAxis = new RelayCommand<object>(o => Command_SelectAxis(), null);
            HighlightAxis = new RelayCommand<object>(o => Command_HighlightAxis(), null);
        }

        private void Command_HighlightAxis()
        {
            // Without a selected axis there is no id to open.
            if (!IsAxisSelected) return;

            Rectangle<double> extent = null;
            ObjectId axisPlId = ObjectId.Null;


            // A temporary red 3D polyline is built over the axis points so the axis stands out;
            // its id is kept so it can be erased after the pause.
            using (TransactionWrapper tr = doc.StartTransaction(true))
            {
                var axis = tr.GetObjectRead<Curve>(data.AxisPlId);

                extent = axis.GeometricExtents.ToRectangle();

                var points = CADPolylineHelper.GetPoints(axis, tr);
                // With no points nothing is drawn, axisPlId stays null, and the zoom and pause
                // below are skipped.
                if (points.Any())
                {
                    Polyline3d p = tr.CreateEntity<Polyline3d>();

                    p.AddPoints(points.ToArray());
                    p.LineWeight = Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight020;
                    p.Color = Color.FromColor(System.Drawing.Color.Red);
                    
                    axisPlId = p.Id;
                }
            }


            if (!axisPlId.IsNull)
            {
                // The centre is X plus half the width and Y minus half the height, so the
                // rectangle's Y is taken as its top edge; e.g. X=10, Y=50, Width=20, Height=40
                // gives centre (20, 30) and a 24 by 48 zoom window (20 percent margin).
                Point3d center = new Point3d(extent.X + extent.Width / 2, extent.Y - extent.Height/2, 0);

                var state = CADZoomHelper.ZoomTo(doc.Editor, center, extent.Width * 1.2, extent.Height * 1.2);

                // Holds the zoomed view until the user answers, then the saved view is restored
                // and the temporary polyline removed.
                doc.Editor.GetString("Press Enter to continue: ");

                CADZoomHelper.SetView(doc.Editor, state);

                doc.Erase(axisPlId);
            }
        }


        private void Command_SelectAxis()
        {
            string prompt;
            prompt = "Polylinie wählen:";
            PromptEntityOptions peo = new PromptEntityOptions(prompt);

            prompt = "Dies ist keine Polylinie!";
            peo.SetRejectMessage(prompt);
            // The second argument asks for an exact class match; only the three polyline types are
            // accepted, and anything else shows the German reject message.
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Polyline2d), true);
            peo.AddAllowedClass(typeof(Polyline3d), true);

            peo.AllowNone = false;

            PromptEntityResult per = doc.Editor.GetEntitySafe(peo);

            // A cancelled or failed prompt leaves the stored axis unchanged.
            if (per.Status == PromptStatus.OK)
            {
                data.AxisPlId = per.ObjectId;

                //interface update
                OnPropertyChanged(null, "IsAxisSelected");
            }
        }

        public static void SelectAxisShow(Document doc, AxisSettingsData data)
        {
            AxisSelectionModel m = new AxisSelectionModel(doc, data);
            
            AxisSelectionView v = new AxisSelectionView();

            v.DataContext = m;

            Application.ShowModalWindow(v);
        }
    }
}
