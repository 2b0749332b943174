using CadPlugin.RenlaTro.Networks;

namespace BrameFen.CADModels
{
    /// <summary>
    /// What NetworkController needs of the drawing's network store (DwgDataManager).
    /// </summary>
    public interface IDwgDataManager
    {
        void AddAndSaveNewNetwork(SewageNetwork network, DrawingSettings initialSettings = null);
        void SaveNetwork(SewageNetwork network);
        void RedrawAll(ISewageNetwork network);
    }
}
