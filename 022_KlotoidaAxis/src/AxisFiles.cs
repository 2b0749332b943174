using Klotoida.Axis;

namespace Klotoida
{
    /// <summary> The menu's import, export and print operations, on the file the user chose. </summary>
    static class AxisFiles
    {
        internal static void Run(AxisCommandType operation, string filePath)
        {
            switch (operation)
            {
                case AxisCommandType.NoAction:
                    break;
            }
        }
    }
}
