/*
 * Base class of the validator classes; it declares no members.
 */
namespace Profiler.Validators
{
    public class ValidatorBase
    {
    }
}
