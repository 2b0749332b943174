using System.Runtime.InteropServices;

namespace WELBEBEXCManager
{
    /// <summary>
    /// COM interface of the licence manager, through which native code asks for activation too.
    /// </summary>
    [ComVisible(true)]
    public interface I123CADCManager
    {
        int IsModuleActivated(int version, int index);
        int IsModuleActivated(int version, int index, string info);
        void ShowActivationDialog(int version);
        int GetCurrentVersion();
    }
}
