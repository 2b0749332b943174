/*
 * Opens a Windows Forms save-file dialog for a vehicle and an outline calculator passed in by the
 * caller. The dialog is shown modally, and its result is compared with OK.
 */
using Autotrack.Models;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.VehicleModels;
using CadPlugin.Common;
using MyLog;
using MyUtilities.Geometry;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autotrack.debugging.Diagnostics
{
    public class DiagnoseController
    {

        public void CreateFile(ComplexVehicle vehicle, OutlineCalculator calculator)
        {
            System.Windows.Forms.SaveFileDialog fbd = new System.Windows.Forms.SaveFileDialog();
            // Makes the dialog ask for confirmation when the chosen file already exists.
            fbd.OverwritePrompt = true;
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
            }
        }
    }
}
