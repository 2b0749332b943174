using CadPlugin.Common;
using MyLog;
using MyUtilities.Geometry;
using System.Threading.Tasks;
using Autodesk.AutoCAD.EditorInput;

namespace Autotrack.Runners
{
    public interface IRunner
    {
        /// <summary>
        /// The returned task completes when the run ends, either by itself or after Stop.
        /// </summary>
        Task Start();

        /// <summary>
        /// Stops the running after next loop, and disposes all pointers
        /// </summary>
        void Stop();

        RunnerSpeedData SpeedData { get; }
    }
}
