/*
 * Holds the working data of one temporary vehicle: its document, vehicle, path tracker, outline
 * calculator, and the ids of its left and right drawn entities. Dispose disposes the path, passes
 * the erasing of both entities to the UI thread through ThreadManager, and then resets both ids to
 * null.
 */
using Autotrack.Models;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.PathTracking;
using Autotrack.Models.VehicleModels;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autotrack.Runners.MouseFollowRunners
{
    public class TemporaryVehicleData
    {
        public Document document;
        public ComplexVehicle Vehicle { get; set; }
        public PathTrackerBase Path { get; set; }
        public OutlineCalculator Outline { get; set; }
        /// <summary>
        /// Null until an entity is drawn for this side.
        /// </summary>
        public ObjectId Left { get; set; } = ObjectId.Null;
        public ObjectId Right { get; set; } = ObjectId.Null;

        public TemporaryVehicleData(Document document)
        {
            this.document = document;
        }

        public void Dispose(ThreadManager t)
        {
            this.Path.Dispose();
            // The lambda reads this.Left and this.Right when it runs, not when it is created.
            Action a = () =>
            {
                this.document.Erase(this.Left, this.Right);
            };
            t.RunOnUiThread(a);

            this.Left = ObjectId.Null;
            this.Right = ObjectId.Null;
        }
    }
}
