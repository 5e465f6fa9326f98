// Stand-in for the wallet payment gateway of 003 (RalraVanProxy): starts GatewayServer on
// 127.0.0.1 at the port given on the command line and serves until the process is stopped.
using System;
using System.Threading;

namespace ElranexGateway
{
    class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("ElranexGateway.exe <port>");
                return 2;
            }
            using (var server = new GatewayServer(port, Console.Out))
            {
                server.Start();
                Console.WriteLine("Gateway at " + server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
