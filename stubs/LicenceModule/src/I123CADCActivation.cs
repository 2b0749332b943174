// Stand-in for the activation interface of the native licence module (interop assembly
// Interop.Module), written from what 023's Manager.Model.InteropWrapper needs: the request code,
// processing an activation key, deactivation and the expiry of a module. See WELBEBEXCModuleClass.cs.
using System;

namespace Interop.Module
{
    public interface I123CADCActivation
    {
        /// <summary>Request code of this installation (A-Z, 0-9).</summary>
        string ReqCode();
        /// <summary>Processes an activation key; returns the key state (see KeyState).</summary>
        int ProcKey(string key, int version);
        /// <summary>Drops the current activation state.</summary>
        void Deact();
        /// <summary>State of the last key: 0 = none given, 1 = rejected, 2 = malformed.</summary>
        int KeyState();
        /// <summary>Expiry date of a module; DateTime.MinValue when the module is not active.</summary>
        DateTime ModExp(int module);
    }
}
