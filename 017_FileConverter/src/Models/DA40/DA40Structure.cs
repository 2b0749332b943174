/*
 * Root of a DA40 model, holding its axes in order.
 */
using System.Collections.Generic;

namespace FileConverter.Models.DA40
{
    internal class DA40Structure
    {
        public List<DA40Axis> Axes { get; } = new List<DA40Axis>();
    }
}
