// Stand-in for the native licence module's COM interface I123CADCModule (interop assembly
// Interop.Module), written from how 023's Wrapper calls it. See WELBEBEXCModuleClass.cs.
namespace Interop.Module
{
    public interface I123CADCModule
    {
        /// <summary>Product activated: 0 = no, non-zero = yes.</summary>
        int Act();
        /// <summary>Version state: 0 = product not active, 1 = version not active, 2 = version active.</summary>
        int ActVer(int version);
        /// <summary>Module activated: 0 = no, non-zero = yes.</summary>
        int MAct(int module);
        /// <summary>Activated version (Major*10+Minor), 0 when none.</summary>
        int CurVer();
    }
}
