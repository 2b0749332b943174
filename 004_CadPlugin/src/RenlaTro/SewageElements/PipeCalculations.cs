/*
 * Computes a pipe's slope as drop in elevation from start to end per unit of horizontal length, or
 * the same slope as a percentage.
 */
using System;

namespace CadPlugin.RenlaTro.SewageElements {
    class PipeCalculations {
        public double GetPipeSlopePercent(Pipe p) {
            // Example: start Z 10.0, end Z 9.5 and Length2d 50 give a slope of 0.01, which is 1
            // percent.
            return this.GetPipeSlope(p) * 100d;
        }

        public double GetPipeSlope(Pipe p) {
            // A near-zero horizontal length returns Double.MaxValue instead of dividing by almost
            // zero.
            if(p.Length2d < 0.00001)
                return Double.MaxValue;            
            return (p.Start.Z - p.End.Z) / p.Length2d;
        }
    }
}
