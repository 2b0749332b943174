/*
 * Two label formats: RATIO is 0 and PERCENT is 1.
 */
namespace CadPlugin
{
    public enum LabelType
    {
        RATIO = 0,
        PERCENT = 1,
    }
}
