namespace OpenExplorer
{
    class Program
    {
        static void Main(string[] args)
        {
            var runDir = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\talnorio").GetValue("LocationDir") as string;
            // LocationDir is concatenated directly, so the stored value must end with a backslash.
            System.Diagnostics.Process.Start("explorer.exe", runDir + "RunSetup.exe");
        }
    }
}
