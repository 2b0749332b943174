/*
 * Maps a serialized assembly and type name to a Type from the assemblies already loaded in the
 * current AppDomain. Only the text before the first comma is compared, so version, culture and key
 * parts are ignored.
 */
using System;

namespace Klotoida.Axis.SaveToDB
{
    class DomainBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            try
            {
                string assemVer = assemblyName.Split(',')[0];
                System.Reflection.Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (System.Reflection.Assembly asm in loadedAssemblies)
                {
                    if (assemVer == asm.FullName.Split(',')[0])
                    {
                        // The first name match wins, and its GetType result, possibly null, is
                        // returned.
                        return asm.GetType(typeName);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return null;

        }
    }
}
