/*
 * Holds the names of four drawing layers as settable properties that raise a change notification,
 * and InitializeLayers passes each name to the layer helper for the document's database. Only the
 * Mark layer is then opened in a locked document transaction and given the Mark hatch colour from
 * the global settings.
 */
using Autotrack.Helpers;
using CadPlugin.Common;
using Ninject;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autotrack.Models
{
    /// <summary>
    /// Represents all needed layers being used by the Autotrack.
    /// </summary>
    public class LayerSettings : Notify
    {
        private string vehicle = "123_Track_Fahrzeug";
        public string Vehicle
        {
            get => vehicle;
            set
            {
                vehicle = value;
                // The notified name is a literal string, so renaming the property also means
                // changing this argument.
                OnPropertyChanged("Vehicle");
            }
        }

        private string outline = "123_Track_Konstruktion";
        public string Outline
        {
            get => outline;
            set
            {
                outline = value;
                OnPropertyChanged("Outline");
            }
        }

        private string mark = "123_Track_Zeichnen";
        public string Mark
        {
            get => mark;
            set
            {
                mark = value;
                OnPropertyChanged("Mark");
            }
        }

        private string trace = "123_Track_Leitpunkt";
        public string Trace
        {
            get => trace;
            set
            {
                trace = value;
                OnPropertyChanged("Trace");
            }
        }

        /// <summary>
        /// Creates the layers that are defined by this object.
        /// </summary>
        /// <param name="doc">The CAD document in wich the new layers shall be in.</param>
        public void InitializeLayers(Document doc)
        {
            CADLayerHelper.AddLayerIfDoesntExist(doc.Database, Vehicle);
            CADLayerHelper.AddLayerIfDoesntExist(doc.Database, Outline);
            // Only Mark's returned id is kept, because it is the one layer recoloured below.
            var id = CADLayerHelper.AddLayerIfDoesntExist(doc.Database, Mark);
            using (doc.LockDocument())
            {
                using (var trans = doc.StartTransaction())
                {
                    var layer = trans.GetObjectWrite<LayerTableRecord>(id);
                    // The colour is read from GlobalSettings at this call, so a later settings
                    // change reaches the layer only when InitializeLayers runs again.
                    layer.Color = Color.FromColor(
                        ((GlobalSettings)myPlugin.DI.Get(typeof(GlobalSettings))).ColorSettings.Mark.HatchColor);

                    // Without Commit the colour change is discarded when the transaction is
                    // disposed.
                    trans.Commit();
                }
            }

            CADLayerHelper.AddLayerIfDoesntExist(doc.Database, Trace);
        }
    }
}
