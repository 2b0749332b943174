/*
 * Groups main-menu info and error message objects with a language; all three properties start as
 * null.
 */
namespace Profiler.Language
{
    public class MainMenuText : TextBase
    {
        
        public virtual MainMenuTextInfoMessages MainMenuTextInfoMessages { get; set; }
        public virtual MainMenuErrorMessages MainMenuErrorMessages { get; set; }

        public virtual Language Language { get; set; }
    }
}
