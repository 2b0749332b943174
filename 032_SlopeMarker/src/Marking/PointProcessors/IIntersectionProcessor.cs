/*
 * Declares a disposable processor that takes a slope section through Initialize and then collects
 * results one at a time.
 */
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.Services;
using System;

namespace SlopeMarker.Marking.PointProcessors
{
    interface IIntersectionProcessor : IDisposable
    {
        void Initialize(SlopeSection section);
        void AddResult(Result result);
    }
}
