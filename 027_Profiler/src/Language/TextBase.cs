/*
 * Empty base class with a public parameterless constructor, extended by MainMenuText,
 * PolylineFormText and SelectionFormText.
 */
namespace Profiler.Language
{
    public class TextBase
    {
        public TextBase() { }
    }
}
