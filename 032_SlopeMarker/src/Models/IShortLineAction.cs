/*
 * Declares an action run inside a transaction with draw parameters and lines.
 */
using SlopeMarker.Marking.Services;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Models
{
    interface IShortLineAction
    {
        void Run(TransactionWrapper tw, ShortLineDrawParams data, string[] lines);
    }
}
