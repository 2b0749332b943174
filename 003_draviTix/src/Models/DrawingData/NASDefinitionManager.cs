using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using _draviTix.Models.NAS;

namespace _draviTix.Models.DrawingData
{
    /// <summary> The NAS types in the order they are drawn, top first (hatches of earlier types cover later ones). </summary>
    public class SelectedOrder
    {
        public List<NASTypeName> Order { get; } = new List<NASTypeName>();
    }

    /// <summary>
    /// The definitions of the NAS types (layers, colours, drawn or not) for the whole session: the
    /// predefined ones, and one more for each other type met in a file (not drawn until chosen).
    /// </summary>
    public class NASDefinitionManager
    {
        private readonly Dictionary<string, ItemDefinition> definitions = new Dictionary<string, ItemDefinition>();

        /// <summary> Types drawn as outlines with hatches, top first. </summary>
        static readonly (string id, Color color, Color hatch)[] polylineTypes =
        {
            ("AX_Gebaeude", Color.DarkRed, Color.IndianRed),
            ("AX_Flurstueck", Color.Black, Color.Khaki),
            ("AX_Strassenverkehr", Color.DimGray, Color.Gainsboro),
            ("AX_Weg", Color.DimGray, Color.WhiteSmoke),
            ("AX_Gewaesser", Color.Blue, Color.LightBlue),
            ("AX_Wohnbauflaeche", Color.Brown, Color.MistyRose),
            ("AX_Landwirtschaft", Color.Olive, Color.PaleGoldenrod),
            ("AX_Wald", Color.DarkGreen, Color.LightGreen),
        };

        /// <summary> Point types: the point locations (precision blocks) and the point ids. </summary>
        static readonly (string id, Color color)[] pointTypes =
        {
            ("AX_PunktortAG", Color.Magenta),
            ("AX_PunktortAU", Color.Magenta),
            ("AX_PunktortTA", Color.Magenta),
            ("AX_Grenzpunkt", Color.Red),
            ("AX_Aufnahmepunkt", Color.Red),
            ("AX_BesondererGebaeudepunkt", Color.Red),
        };

        /// <summary> Made after the type lists above (static fields start in the order written). </summary>
        public static NASDefinitionManager Instance { get; } = new NASDefinitionManager();

        private NASDefinitionManager()
        {
            foreach (var t in polylineTypes)
            {
                var def = new ItemDefinition(t.id, true, t.color, t.hatch);
                definitions[t.id] = def;
                Order.Order.Add(def.Name);
            }
            foreach (var t in pointTypes)
                definitions[t.id] = new ItemDefinition(t.id, true, t.color, t.color);

            ParcelText = new ItemDefinition("AX_Flurstueck_Text", true, Color.Black, Color.Black);
            BuildingText = new ItemDefinition("AX_Gebaeude_Text", true, Color.DarkRed, Color.DarkRed);
            Guide = new ItemDefinition("Hinweislinie", true, Color.Gray, Color.Gray);
        }

        public SelectedOrder Order { get; } = new SelectedOrder();

        public ItemDefinition ParcelText { get; }
        public ItemDefinition BuildingText { get; }
        public ItemDefinition Guide { get; }

        /// <summary>
        /// While set (a file's declaration listed its types for the user to choose from), every type
        /// whose definition is switched on is drawn; otherwise only the predefined types are.
        /// </summary>
        public bool OverrideDrawAll { get; private set; }

        public void SetOverrideDrawAll(bool value) => OverrideDrawAll = value;

        public IEnumerable<ItemDefinition> Definitions => definitions.Values;

        /// <summary> The type's definition; a type not met before gets one, switched off. </summary>
        public ItemDefinition GetDefinition(string id)
        {
            if (!definitions.TryGetValue(id, out var def))
            {
                def = new ItemDefinition(id, false, Color.DarkSlateGray, Color.LightGray, isPredefined: false);
                definitions[id] = def;
            }
            return def;
        }

        public bool GetIsDrawn(string id)
        {
            if (!definitions.TryGetValue(id ?? "", out var def))
                return OverrideDrawAll;
            return def.Name.Draw && (def.IsPredefined || OverrideDrawAll);
        }
    }
}
