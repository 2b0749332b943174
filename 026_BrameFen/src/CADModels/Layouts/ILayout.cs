using System.Collections.Generic;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;

namespace BrameFen.CADModels.Layouts
{
    /// <summary>
    /// A way of drawing a network (LayoutBase: 2d, 3d, 3d visual, DIN), as CadDrawer uses it.
    /// </summary>
    internal interface ILayout
    {
        LayoutModes CurrentMode { get; }
        void LoadFromNod();
        ElementEntities GetEntities(int elementId);
        void DrawElements(IEnumerable<SewageElement> elements);
        void DrawElementsWithDelete(IEnumerable<SewageElement> elements);
        void UpdateDrawingSettings(ILayoutSettings oldSettings, IEnumerable<SewageElement> elements);
        void RefreshColors(ISewageNetwork network);
        void DeleteElements(IEnumerable<SewageElement> elements);
        void DeleteLayout();
    }
}
