using System;

namespace FileConverter.Models.LandXML.Calculations
{
    public class SimpsonIntegrator
    {
        /// <summary>
        /// Provide integral of the function f from a to b.
        /// 
        /// Works if there are at most a few singularities.
        /// This is an iteratively applied Simpson's Rule with 
        /// a Newton-Cotes for the first iteration.
        /// 
        /// relativeErrorTolerance (e.g. 1.0e-8) sets the error desired.
        /// log2MaxFunctionEvals (e.g. 20) is log_2 Of the maximum number of function evaluations allowed.
        /// functionEvalsUsed (out) - ct for f evals used.
        /// estimatedError (out) - relative error estimate upon exit.
        /// This is ok as a quick integration scheme.
        /// </summary>
        public static double Integrate(Func<double, double> f, double a, double b, double desiredRelativeError)
        {
            int log2MaxFunctionEvals = 20;
            return Integrate(f, a, b, desiredRelativeError, log2MaxFunctionEvals, out _, out _);
        }

        /// <summary>
        /// Provide integral of the function f from a to b.
        /// 
        /// Works if there are at most a few singularities.
        /// This is an iteratively applied Simpson's Rule with 
        /// a Newton-Cotes for the first iteration.
        /// 
        /// relativeErrorTolerance (e.g. 1.0e-8) sets the error desired.
        /// log2MaxFunctionEvals (e.g. 20) is log_2 Of the maximum number of function evaluations allowed.
        /// functionEvalsUsed (out) - ct for f evals used.
        /// estimatedError (out) - relative error estimate upon exit.
        /// This is ok as a quick integration scheme.
        /// </summary>
        public static double Integrate(Func<double, double> f, double a, double b, double relativeErrorTolerance,
            int log2MaxFunctionEvals, out int functionEvalsUsed, out double estimatedError)
        {
            double integralEst = 0.0;
            double fmidpt = 0.0;
            double fmidptEvals = 0.0;
            double integralEstLastIter = 0.0;
            double weightedSum = 0.0;

            functionEvalsUsed = 0;
            estimatedError = double.MaxValue;

            // Iteration k uses 2^(k-1) new midpoints, so at most about 2^20 evaluations are made.
            for (int iterationsp1 = 0; iterationsp1 <= log2MaxFunctionEvals; ++iterationsp1)
            {
                if (iterationsp1 == 0)
                {
                    weightedSum = f(a) + f(b);
                    functionEvalsUsed = 2;
                    // The first pass is a trapezoid over the end points only.
                    integralEst = weightedSum * 0.5 * (b - a);
                }
                else
                {
                    int intervals = 1 << (iterationsp1 - 1); // number of intervals is 2^(iterationsp1-1)
                    fmidpt = 0.0;

                    double width = (b - a) / intervals; // width of each new interval, there are intervals of them;

                    // the first new x point that is halfway between the first two x's
                    double x = a + 0.5 * width;

                    // can't parallelize accumulation
                    for (int i = 0; i < intervals; i++) fmidpt += f(x + i * width);

                    functionEvalsUsed += intervals;
                    fmidpt *= 4.0; // since fmidpt is really used to compute at 1/4 points
                    weightedSum += fmidpt - 0.5 * fmidptEvals;  // the 0.5 scales the already counted function evals at the ends
                    // Combined weights give the Simpson estimate on 2^k subintervals.
                    integralEst = weightedSum * (b - a) / ((1 << iterationsp1) * 3.0);

                    // Early estimates can agree by chance, so convergence is checked only from
                    // iteration 5.
                    if (iterationsp1 >= 5) // don't bother until there have been a few iterations
                    {
                        estimatedError = Math.Abs(integralEst - integralEstLastIter);
                        // When the previous estimate is 0 this test passes only if the difference
                        // is exactly zero.
                        if (estimatedError <= relativeErrorTolerance * Math.Abs(integralEstLastIter))
                        {
                            return integralEst;
                        }
                    }

                    // save these values for future use
                    fmidptEvals = fmidpt;
                    integralEstLastIter = integralEst;
                }
            }

            return integralEst; // drop out the bottom from too many iters
        }
    }
}
