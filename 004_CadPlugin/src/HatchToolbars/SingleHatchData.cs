/*
 * Holds the settings of one hatch toolbar entry: a display name, a text size and a hatch type. The
 * type is also what ImportExportManager writes to and reads from XML. The copy constructor clones
 * the hatch type, so edits to a copy do not reach the original. Applying a pattern hands the hatch
 * to the hatch type, and one overload also adds the polyline as the outer boundary.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using CadPlugin.HatchToolbars.Data;
using CadPlugin.Toolbars.ToolbarExportImportSettings;
using System.Xml.Serialization;

namespace CadPlugin.HatchToolbars
{
    public class SingleHatchData
    {
        public string Name { get; set; }



        public double TextSize { get; set; }
        
        [ExportImportableData(typeof(HatchType),typeof(UserDefined))]
        public HatchType HatchType { get; set; }


        public SingleHatchData()
        {
            Name = "[Flächen-Stempel]";
            TextSize = 1.00;
            HatchType = new UserDefined();
        }

        public SingleHatchData( SingleHatchData data )
        {
            Name = data.Name;

            TextSize = data.TextSize;

            // Cloned rather than shared, so changing a copy's pattern leaves the source untouched.
            HatchType = data.HatchType.Clone();
        }

        public void ApplyPattern(Hatch h)
        {
            HatchType.ApplyPattern( h );
        }

        public void ApplyPattern( Hatch h, Polyline boundary)
        {
            
            // The pattern is set before the loop is appended. The boundary is passed by ObjectId,
            // so it must already be in the database.
            HatchType.ApplyPattern( h );

            h.AppendLoop( HatchLoopTypes.Outermost, new ObjectIdCollection() { boundary.ObjectId } );

        }

    }
}
