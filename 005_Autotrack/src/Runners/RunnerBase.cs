/*
 * Common base for runners. It stores the document and vehicle and creates their RunnerSpeedData,
 * which starts following the vehicle's speed changes at construction. Subclasses implement Start,
 * Stop and Dispose and can signal cancellation through cancelSource.
 */
using Autotrack.Models.VehicleModels;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autotrack.Runners
{
    public abstract class RunnerBase : IRunner
    {
        public RunnerSpeedData SpeedData { get; private set; }

        protected Document document { get; }
        protected ComplexVehicle vehicle { get; }

        /// <summary>
        /// Created once per runner, so after Cancel a subclass cannot reuse it for a later start
        /// without replacing it.
        /// </summary>
        protected CancellationTokenSource cancelSource = new CancellationTokenSource();

        protected RunnerBase(Document document, ComplexVehicle vehicle, bool fastCalculationPossible = false)
        {
            this.document = document;
            this.vehicle = vehicle;
            SpeedData = new RunnerSpeedData(fastCalculationPossible, vehicle);
        }

        public abstract Task Start();

        public abstract void Stop();

        public abstract void Dispose();
    }
}
