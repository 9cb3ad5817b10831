// Stand-in of the supplier's server ZalnoVioDBListener, written from the client's calls
// (src/DbManager.cs and the classes it sends and reads) and notes/protocol.md.
//
// Start:  dotnet run --project stubs/Server [-- --port N] [--data FILE]
// Serves ws://127.0.0.1:31121/ZalnoVioDBListener until the process is ended (Ctrl+C).
// Port:   31121 by default; the command-line argument "--port N" or, without it, the
//         environment variable ZALNOVIO_PORT changes it.
// Data:   data.json beside the program (copied there by the build), or "--data FILE"; its
//         relative dates ("@0", "@+1", "@ISO-3", see Store.cs) count from the day it starts.
using System;
using System.Threading;

namespace ServerStandIn
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            int port = ZalnoVioDBListener.DefaultPort;
            string dataFile = null;
            string fromEnvironment = Environment.GetEnvironmentVariable("ZALNOVIO_PORT");
            if (!string.IsNullOrEmpty(fromEnvironment))
                port = int.Parse(fromEnvironment);
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--data")
                    dataFile = args[i + 1];
            }

            ZalnoVioDBListener server = ZalnoVioDBListener.Start(port, dataFile);
            Console.WriteLine("ZalnoVioDBListener stand-in listening on " + server.Url + " (today " + Store.FormatDay(server.Today) + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
