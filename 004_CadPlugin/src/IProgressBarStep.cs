/*
 * Single-method contract: implementers do one iteration of work per PerformIteration call.
 */
namespace CadPlugin
{
    interface IProgressBarStep
    {
        void PerformIteration();
    }
}
