// Stand-in for the Windows Script Host Object Model's COM interop (IWshRuntimeLibrary): only the
// shortcut members 029 SetupV7 calls. Save writes a shell link file in the published layout
// (header, then the name, relative path, working folder, arguments and icon as Unicode strings).
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShell
    {
        /// <summary> A shortcut to be saved at pathLink (as the COM object, typed object). </summary>
        public object CreateShortcut(string pathLink) => new WshShortcut(pathLink);
    }

    class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName) { FullName = fullName; }

        public string FullName { get; }
        public string TargetPath { get; set; } = "";
        public string Arguments { get; set; } = "";
        public string WorkingDirectory { get; set; } = "";
        public string IconLocation { get; set; } = "";

        public void Save()
        {
            // flags: HasName 0x4, HasRelativePath 0x8, HasWorkingDir 0x10, HasArguments 0x20,
            // HasIconLocation 0x40, IsUnicode 0x80
            string[] strings = { Path.GetFileNameWithoutExtension(FullName), TargetPath, WorkingDirectory, Arguments, IconLocation };
            using (var w = new BinaryWriter(File.Create(FullName)))
            {
                w.Write(0x4C);
                w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                w.Write(0x4 | 0x8 | 0x10 | 0x20 | 0x40 | 0x80);
                w.Write(0);                 // file attributes
                w.Write(new byte[24]);      // creation, access and write times
                w.Write(0);                 // file size
                w.Write(0);                 // icon index
                w.Write(1);                 // show normal
                w.Write(new byte[12]);      // hot key and reserved
                foreach (var s in strings)
                {
                    w.Write((ushort)s.Length);
                    w.Write(Encoding.Unicode.GetBytes(s));
                }
                w.Write(0);                 // terminal block
            }
        }
    }
}
