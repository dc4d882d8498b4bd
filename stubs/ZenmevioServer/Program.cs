// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// Usage: mono ZenmevioServer.exe [port] [accounts.xml]
// It listens on 127.0.0.1 only (default port 18580, the one Client.config names) and serves
// HTTP and SIPC on that port until it is stopped (Ctrl+C).
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace ZenmevioServer
{
    public static class Program
    {
        public const int DefaultPort = 18580;

        public static int Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : DefaultPort;
            string accounts = args.Length > 1 ? args[1] : Path.Combine(dir, "accounts.xml");
            Server server = new Server(AccountStore.Load(accounts), File.ReadAllText(Path.Combine(dir, "server-key.xml")), port);
            server.Start();
            Console.WriteLine("ZenmevioServer (local stand-in) on 127.0.0.1:" + server.Port + ", "
                + server.Store.Accounts.Count + " accounts from " + accounts);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
