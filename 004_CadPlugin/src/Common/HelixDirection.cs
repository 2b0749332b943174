/*
 * Two rotation senses: clockwise is 0 and counterclockwise is 1.
 */
namespace CadPlugin.Common
{
    public enum HelixDirection
    {
        Clockwise = 0,
        Counterclockwise = 1,
    }
}
