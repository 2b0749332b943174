/*
 * Runs the debug test when RunTestFlag is set but skips the first such call. Calls to RunTests are
 * removed entirely in builds without DEBUG.
 */
namespace CadPlugin.Tests
{
    using System.Diagnostics;
    using CadPlugin.Tests.Inventories;

    public class TestManager
    {
        static bool firstRun = true;
        public static bool RunTestFlag = false;

        [Conditional("DEBUG")]
        public static void RunTests()
        {
            if (!RunTestFlag) return;
            if (firstRun) {
                firstRun = false;
                return;
            }
            InventoryDrawerSanierung_Test.Test();
        }
    }
}
