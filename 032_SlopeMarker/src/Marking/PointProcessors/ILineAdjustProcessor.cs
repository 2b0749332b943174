/*
 * Declares a disposable processor that collects results one at a time through AddPoint.
 */
using SlopeMarker.Marking.Services;
using System;

namespace SlopeMarker.Marking.PointProcessors
{
    interface ILineAdjustProcessor : IDisposable
    {
        void AddPoint(Result result);
    }
}
