/*
 * Keeps the plugin's major and minor version, which the static constructor sets from the executing
 * assembly's version. That overrides the field initial values of 3 and 8. Setting either property
 * recomputes Number, and ToString gives a label of the form "<name> Major.Minor".
 */
using System;

namespace CadPlugin
{
    internal class Version
    {
        private static int __Major = 3;
        private static int __Minor = 8;

        public static int Major
        {
            get
            {
                return __Major;
            }
            set
            {
                __Major = value;
                UpdateNumber();
            }
        }

        public static int Minor
        {
            get
            {
                return __Minor;
            }
            set
            {
                __Minor = value;
                UpdateNumber();
            }
        }

        public static int Number = 0;

        static Version()
        {
            var assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            Major = assemblyName.Version.Major;
            Minor = assemblyName.Version.Minor;
        }

        private static void UpdateNumber()
        {
            // For example, Major 3 and Minor 8 give 38. Number stays 0 only until the static
            // constructor runs its setters.
            Number = Major * 10 + Minor;
        }

        public static new string ToString()
        {
            return $"TALNORIO {Major}.{Minor}";
        }
    }
}
