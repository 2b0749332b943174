// Stand-in licence server, started as a program: listens on the prefix given (default
// Server.DefaultPrefix, the address 023's setting points at) until Enter is pressed.
using System;

namespace LicenceServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : Server.DefaultPrefix;
            using (var server = new Server(prefix))
            {
                server.Start();
                Console.WriteLine("Licence server stand-in on " + prefix + " (refuses every activation). Enter ends it.");
                Console.ReadLine();
            }
        }
    }
}
