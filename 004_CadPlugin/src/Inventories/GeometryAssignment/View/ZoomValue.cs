/*
 * Holds one integer zoom value in a public mutable field.
 */
namespace CadPlugin.Inventories.GeometryAssignment.View {
    public class ZoomValue {
        public int Value;

        public ZoomValue(int value) {
            this.Value = value;
        }
    }
}
