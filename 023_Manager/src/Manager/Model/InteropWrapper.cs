using System;
using Interop.Module;

namespace Manager.Model
{
    /// <summary>
    /// The activation side of the native licence module: request code, activation keys, module
    /// states and expiry dates. One module object serves every call.
    /// </summary>
    public class InteropWrapper
    {
        private static InteropWrapper instance;
        private readonly WELBEBEXCModuleClass module;
        private readonly I123CADCModule licence;
        private readonly I123CADCActivation activation;

        public static InteropWrapper Instance
        {
            get
            {
                if (instance == null)
                    instance = new InteropWrapper();

                return instance;
            }
        }

        private InteropWrapper()
        {
            module = new WELBEBEXCModuleClass();
            licence = module;
            activation = module;
        }

        public bool Activated
        {
            get { return licence.Act() != 0; }
        }

        public string GetRequestCode()
        {
            return activation.ReqCode();
        }

        public void Deactivate()
        {
            activation.Deact();
        }

        public void ProcesTheKey(string key, int version)
        {
            activation.ProcKey(key, version);
        }

        /// <summary>The last key given was malformed (not merely rejected).</summary>
        public bool IsInErrorState()
        {
            return activation.KeyState() == 2;
        }

        public string GetMessage(int version)
        {
            if (Activated)
            {
                int v = GetActivatedVersion();
                return "TALNORIO " + (v / 10) + "." + (v % 10) + " ist aktiviert.";
            }
            switch (activation.KeyState())
            {
                case 1:
                    return "Der Aktivierungscode wurde abgelehnt.";
                case 2:
                    return "Der Aktivierungscode ist ungültig.";
                default:
                    return "Nicht aktiviert!";
            }
        }

        public bool ModuleActivated(Modules module, int version)
        {
            return licence.ActVer(version) == 2 && licence.MAct((int)module) != 0;
        }

        public DateTime GetModuleExpirationDate(Modules module)
        {
            return activation.ModExp((int)module);
        }

        public int GetActivatedVersion()
        {
            return licence.CurVer();
        }
    }
}
