using System;
using System.Reflection;
using System.Text;
using ProcessingClient;

namespace PayHost
{
    /// <summary>
    /// Plays the cash-register host: loads the plug-in assembly, creates the named
    /// IProcessingClient class, calls Init, one job and Done, and prints what the plug-in returned.
    /// </summary>
    class Program
    {
        const string Usage = "PayHost.exe <plugin.dll> <Namespace.Class> pay <amount-kopecks> <barcode> <paytype> [rrn]\n" +
                             "PayHost.exe <plugin.dll> <Namespace.Class> closeday\n" +
                             "PayHost.exe <plugin.dll> <Namespace.Class> properties";

        static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            if (args.Length < 3 || (args[2] == "pay" && args.Length < 6))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            Assembly plugin = Assembly.LoadFrom(args[0]);
            var client = (IProcessingClient)Activator.CreateInstance(plugin.GetType(args[1], true));

            var initError = new InitErrorInfo();
            var result = client.Init(initError);
            Console.WriteLine($"Init: {result} {initError.Code} {initError.Message}");
            if (result != ProcessingClientMethodResult.Ok)
            {
                return 1;
            }

            var info = new PayInfo();
            switch (args[2])
            {
                case "pay":
                    // A negative amount with the RRN of an earlier payment is a refund.
                    info.Amount = int.Parse(args[3]);
                    info.CardNumber = args[4];
                    info.ComissionAmount = int.Parse(args[5]);
                    info.RRN = args.Length > 6 ? args[6] : null;
                    result = client.Pay(info);
                    break;
                case "closeday":
                    // CloseDay is not part of IProcessingClient, so it is found by name.
                    MethodInfo closeDay = client.GetType().GetMethod("CloseDay", new[] { typeof(PayInfo) });
                    if (closeDay == null)
                    {
                        Console.Error.WriteLine(args[1] + " has no CloseDay(PayInfo)");
                        return 2;
                    }
                    result = (ProcessingClientMethodResult)closeDay.Invoke(client, new object[] { info });
                    break;
                case "properties":
                    Console.WriteLine("ShowProperties: " + client.ShowProperties());
                    client.Done();
                    return 0;
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }

            Console.WriteLine("Result: " + result);
            Console.WriteLine("Error: " + info.Error);
            Console.WriteLine("ErrorMsg: " + info.ErrorMsg);
            Console.WriteLine("RRN: " + info.RRN);
            Console.WriteLine("DisplayMessage: " + info.DisplayMessage);
            Console.WriteLine("StringForPrint:");
            Console.WriteLine(info.StringForPrint);

            client.Done();
            return result == ProcessingClientMethodResult.Ok ? 0 : 1;
        }
    }
}
