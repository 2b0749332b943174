/*
 * Lists the runner options offered on the dashboard: Path, Manual and Mouse.
 */
namespace Autotrack.Views.DashboardView.Models
{
    public enum SupportedRunners
    {
        Path,
        Manual,
        Mouse
    }
}
