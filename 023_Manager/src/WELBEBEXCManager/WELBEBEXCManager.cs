/*
 * Exposes license queries to COM clients through I123CADCManager and forwards every call to the
 * Wrapper singleton.
 */
using System;
using System.Runtime.InteropServices;

namespace WELBEBEXCManager
{
    [ComVisible(true)]
    [Guid("17152483-5D08-462A-B2EB-45D23FC6DA10")]
    public class WELBEBEXCManager : I123CADCManager
    {
        public int IsModuleActivated(int version, int index)
        {
            return IsModuleActivated(version, index, "");
        }

        /// <summary>
        /// The info argument is ignored; both overloads return the same Wrapper result.
        /// </summary>
        public int IsModuleActivated(int version, int index, string info)
        {
            return Wrapper.Instance.IsModuleActivated(version, index);
        }

        public void ShowActivationDialog(int version)
        {
            Wrapper.Instance.ShowActivationDialog(version);
        }

        public int GetCurrentVersion()
        {
            return Wrapper.Instance.GetCurrentVersion();
        }
    }
}
