/*
 * Subclass of ValidatorBase that declares no members and adds no behavior.
 */
namespace Profiler.Validators
{
    public class ValidatorCutAndFill: ValidatorBase
    {
    }
}
