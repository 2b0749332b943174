/*
 * Declares an empty class that MainMenuText exposes as its error-message property.
 */
namespace Profiler.Language
{
    public class MainMenuErrorMessages
    {
    }
}
