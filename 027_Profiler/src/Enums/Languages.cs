/*
 * Two languages the program knows: English and German.
 */
namespace Profiler.Enums
{
    public enum Languages
    {
        English,
        German
    }
}
