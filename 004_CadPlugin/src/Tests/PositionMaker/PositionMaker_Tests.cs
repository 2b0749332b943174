/*
 * Placeholder test entry point; Run does nothing.
 */
namespace CadPlugin.Tests.PositionMaker
{
    using Inventory.CAD.GeometryAssignment.Data;

    class PositionMaker_Tests
    {
        public static void Run()
        {
            
        }
    }
}
