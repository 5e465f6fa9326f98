// Stand-in for the BelugaPay services of 004 (login, commerce, sale): starts BelugaPayServer on
// 127.0.0.1 at the port given on the command line, with the users and banks of belugapay.json
// beside this program (or the file given second), and serves until the process is stopped.
using System;
using System.IO;
using System.Threading;

namespace BelugaPay
{
    class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || args.Length > 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("BelugaPay.exe <port> [data.json]");
                return 2;
            }
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "belugapay.json");
            using (var server = new BelugaPayServer(port, data, Console.Out))
            {
                server.Start();
                Console.WriteLine("BelugaPay at " + server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
