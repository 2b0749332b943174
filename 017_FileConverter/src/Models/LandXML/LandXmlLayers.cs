/*
 * Names the AutoCAD layers used by LandXML import and creates the needed ones in a drawing
 * database. Normally only the final import layer is created; when diagnostics are drawn, every
 * layer constant is created.
 */
using CadPlugin.Common;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace FileConverter.Models.LandXML
{
    internal static class LandXMLLayers
    {
        public const string LayerPlFinal = "123_LandXML_Import";
        public const string LayerPlPoints = "123_Debug_Axis_PL_Points";
        public const string LayerHelpStructures = "123_Debug_Axis_HelpStructures";
        public const string LayerHelpStructuresSpiral = "123_Debug_Axis_HelpStructures_Spiral";
        public const string LayerSectionMarks = "123_Debug_Axis_SectionMarks";
        public const string LayerStartDirections = "123_Debug_Axis_Directions_Start";
        public const string LayerEndDirections = "123_Debug_Axis_Directions_End";

        public static void Initialize(Database db, bool drawDiagnostics)
        {
            List<string> layerList = new List<string>();
            if (drawDiagnostics)
            {
                // Reflection picks up every public static string constant here, so a new layer
                // const is created in diagnostics mode without further edits. A public static
                // field that is not const would make GetRawConstantValue throw.
                layerList = typeof(LandXMLLayers).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                    .Select(x => x.GetRawConstantValue() as string).Where(x => x != null).ToList();
            }
            else
            {
                layerList.Add(LayerPlFinal);
            }
            layerList.ForEach(x => CADLayerHelper.AddLayerIfDoesntExist(db, x));
        }
    }
}
