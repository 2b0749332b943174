// Stand-in for the native licence module's coclass WELBEBEXCModuleClass (a COM server that cannot
// be had here), written from how 023 calls it. It holds no licence and cannot check a real key, so
// it never activates: the product, every version and every module answer "not activated", and
// every key is rejected (a key of other characters than A-Z, 0-9 or of the wrong length as
// malformed). The request code is computed from this machine and user.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Interop.Module
{
    public class WELBEBEXCModuleClass : I123CADCModule, I123CADCActivation
    {
        private const string CodeChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private const int RequestCodeLength = 50;
        private int keyState;

        public int Act()
        {
            return 0;
        }

        public int ActVer(int version)
        {
            return 0;
        }

        public int MAct(int module)
        {
            return 0;
        }

        public int CurVer()
        {
            return 0;
        }

        public string ReqCode()
        {
            byte[] seed = Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName);
            var code = new StringBuilder();
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(seed);
                while (code.Length < RequestCodeLength)
                {
                    foreach (byte b in hash)
                    {
                        if (code.Length == RequestCodeLength)
                            break;
                        code.Append(CodeChars[b % CodeChars.Length]);
                    }
                    hash = sha.ComputeHash(hash);
                }
            }
            return code.ToString();
        }

        public int ProcKey(string key, int version)
        {
            key = (key ?? "").Trim();
            bool wellFormed = key.Length == RequestCodeLength;
            foreach (char c in key)
            {
                if (CodeChars.IndexOf(c) < 0)
                    wellFormed = false;
            }
            // A well-formed key is still rejected: no licence can be checked here.
            keyState = wellFormed ? 1 : 2;
            return keyState;
        }

        public void Deact()
        {
            keyState = 0;
        }

        public int KeyState()
        {
            return keyState;
        }

        public DateTime ModExp(int module)
        {
            return DateTime.MinValue;
        }
    }
}
