using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.HatchToolbars.Data.TableDatas;
using CadPlugin.HatchToolbars.ToolbarSettings;

namespace CadPlugin.Tests
{
    /// <summary>
    /// What 004's toolbar commands call after the licence check (run in this process without the
    /// plug-in's start): 123FlaecheToolbar and 123LaengeToolbar show the area and length toolbars; 123HatchExtensionExport
    /// (unguarded) writes the hatches' extension dictionaries. A toolbar button is pressed by its text.
    /// </summary>
    public class ToolbarTestCommands
    {
        static Document Doc => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        /// <summary>123FlaecheToolbar after the check.</summary>
        [CommandMethod("CPHTSHOW")]
        public static void HatchToolbarShow()
        {
            Commands.HatchToolbar.ToolbarShow();
        }

        /// <summary>123LaengeToolbar after the check.</summary>
        [CommandMethod("CPLTSHOW")]
        public static void LinetypeToolbarShow()
        {
            Commands.LinetypeToolbar.ToolbarShow();
        }

        /// <summary>123HatchExtensionExport.</summary>
        [CommandMethod("CPHTEXPORT")]
        public static void HatchExtensionExport()
        {
            Commands.HatchToolbar.ExportExtensionDic(Doc);
        }

        /// <summary>The length toolbar's ExportExtensionDic (no command of its own).</summary>
        [CommandMethod("CPLTEXPORT")]
        public static void LinetypeExtensionExport()
        {
            Commands.LinetypeToolbar.ExportExtensionDic(Doc);
        }

        /// <summary>Presses the button of an open toolbar whose text is the next answer.</summary>
        [CommandMethod("CPCLICK")]
        public static void Click()
        {
            string text = Doc.Editor.GetString(new Autodesk.AutoCAD.EditorInput.PromptStringOptions("Button:") { AllowSpaces = true }).StringResult;
            var button = System.Windows.Forms.Application.OpenForms.Cast<Form>()
                .SelectMany(f => f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()))
                .OfType<Button>().First(b => b.Text == text);
            button.PerformClick();
        }

        /// <summary>Moves a vertex of a polyline: its handle, the vertex's index, the new point.</summary>
        [CommandMethod("CPSTRETCH")]
        public static void Stretch()
        {
            var ed = Doc.Editor;
            var id = ed.GetEntity("Polyline:").ObjectId;
            int index = ed.GetInteger("Vertex:").Value;
            var p = ed.GetPoint("Point:").Value;
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                ((Polyline)tr.GetObject(id, OpenMode.ForWrite)).SetPointAt(index, new Point2d(p.X, p.Y));
                tr.Commit();
            }
        }

        /// <summary>Erases an entity (by its handle).</summary>
        [CommandMethod("CPERASE")]
        public static void Erase()
        {
            var id = Doc.Editor.GetEntity("Entity:").ObjectId;
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
        }

        /// <summary>
        /// The table columns the table settings dialog chooses: area and length (its check boxes
        /// cannot be answered from a script), with the sum row.
        /// </summary>
        [CommandMethod("CPHTCOLUMNS")]
        public static void HatchColumns()
        {
            var settings = new TableSettings { ShowSumRow = true };
            settings.Columns.Add(new TableColumn("Column0", ColumnType.Area, "Fläche"));
            settings.Columns.Add(new TableColumn("Column1", ColumnType.Length, "Länge"));
            TableSettingsManager.SetNewSettings(settings);
        }

        /// <summary>The same for the length toolbar's tables: length only, with the sum row.</summary>
        [CommandMethod("CPLTCOLUMNS")]
        public static void LinetypeColumns()
        {
            var settings = new LinetypeToolbars.Data.TableDatas.TableSettings { ShowSumRow = true };
            settings.Columns.Add(new LinetypeToolbars.Data.TableDatas.TableColumn("Column0", LinetypeToolbars.Data.TableDatas.ColumnType.Length, "Länge"));
            LinetypeToolbars.ToolbarSettings.TableSettingsManager.SetNewSettings(settings);
        }
    }
}
