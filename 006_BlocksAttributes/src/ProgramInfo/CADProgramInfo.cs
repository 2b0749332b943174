/*
 * Works out once which CAD program hosts this code, and its version, by reading the file version
 * info of the running process. Under Mono it reads the entry assembly's version info instead.
 * Bricsys or Bricscad markers are tested before Autodesk or AutoCAD markers. The result is kept in
 * static read-only properties.
 */
using System.Diagnostics;

namespace ProgramInfo
{
    public static class CADProgramInfo
    {
        /// <summary>
        /// Runs once, before the first use of any member. The flags and version numbers are reset
        /// to false and zero, so a host that matches neither vendor keeps these values.
        /// </summary>
        static CADProgramInfo()
        {
            IsBricscad = false;
            IsAutocad = false;
            VersionMajor = 0;
            VersionMinor = 0;

            var process = Process.GetCurrentProcess();
            var module = process.MainModule;
            var version = module.FileVersionInfo;
            // Under Mono the main module is the runtime (mono-sgen), whose version info is empty;
            // the host program is then the entry assembly.
            if (version.CompanyName == null && System.Reflection.Assembly.GetEntryAssembly() != null)
                version = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location);

            // Bricscad is tested first, in an if/else chain, so a host matching both vendors'
            // markers sets only IsBricscad. The two flags are never both true.
            if (version.CompanyName.ToLower().Contains("bricsys")
                || version.FileDescription.ToLower().Contains("brics")
                || version.FileName.ToLower().Contains("bricscad.exe")
                || version.ProductName.ToLower().Contains("brics"))
            {
                IsBricscad = true;
            }
            else if (version.CompanyName.ToLower().Contains("autodesk")
                     || version.FileDescription.ToLower().Contains("autocad")
                     || version.FileName.ToLower().Contains("acad.exe")
                     || version.ProductName.ToLower().Contains("autocad"))
            {
                IsAutocad = true;
            }

            if (!IsBricscad && !IsAutocad)
            {
                // For an unrecognised host, Vendor keeps its enum default and both version numbers
                // stay 0.
                return;
            }

            if (IsBricscad)
            {
                Vendor = ProgramVendor.BRICSCAD;
            }

            if (IsAutocad)
            {
                Vendor = ProgramVendor.AUTOCAD;
            }
            VersionMajor = version.ProductMajorPart;
            VersionMinor = version.ProductMinorPart;
        }

        public static bool IsBricscad { get; private set; }
        public static bool IsAutocad { get; private set; }

        public static int VersionMajor { get; private set; }
        public static int VersionMinor { get; private set; }

        public static ProgramVendor Vendor { get; private set; }
    }
}
