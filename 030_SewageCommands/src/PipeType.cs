/*
 * The three pipe types chosen in SelectPipeType.
 */
namespace SewageCommands
{
    public enum PipeType
    {
        MISCHWASSER,
        REGENWASSER,
        SCHMUTZWASSER
    }
}
