using SlopeMarker.Marking.Services;
using ZwSoft.ZwCAD.DatabaseServices;

namespace SlopeMarker.Models
{
    interface IShortLineAction
    {
        /// <summary>
        /// Runs on the given lines inside the open transaction.
        /// </summary>
        void Run(TransactionWrapper tw, ShortLineDrawParams data, string[] lines);
    }
}
