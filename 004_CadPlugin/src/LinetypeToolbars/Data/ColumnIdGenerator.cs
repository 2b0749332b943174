/*
 * Produces column keys by appending a counter that starts at zero to the column prefix, giving
 * Column0, Column1 and so on.
 */
using CadPlugin.LinetypeToolbars.Data.TableDatas;
using Autodesk.AutoCAD.DatabaseServices;


namespace CadPlugin.LinetypeToolbars.Data {
    internal class ColumnIdGenerator {

        private int current = -1;

        public ColumnIdGenerator() {
            this.current = 0;
        }

        public string GetNextName() {
            return ToolbarNodManager.HeaderColumnPrefix + (current++);
        }
    }
}
