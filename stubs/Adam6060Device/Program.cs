// Stand-in for the ADAM-6060 relay module (a device), for tests and trying Dispatch by hand: the
// console entry point that runs a RelayModule until Enter is pressed.
using System;
using System.Net;

namespace Adam6060Device
{
    /// <summary>
    /// Runs the pretend relay module from the command line.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Usage: Adam6060Device [address] [port]; defaults to 127.0.0.1 and 502.
        /// </summary>
        public static void Main(string[] args)
        {
            IPAddress address = args.Length > 0 ? IPAddress.Parse(args[0]) : IPAddress.Loopback;
            int port = args.Length > 1 ? int.Parse(args[1]) : 502;

            var module = new RelayModule(address, port);
            module.CoilWritten += (coil, on) =>
                Console.WriteLine("Coil {0:00000} (DO{1}) set {2}", coil, coil - RelayModule.FirstRelayCoil, on ? "ON" : "OFF");
            module.Start();
            Console.WriteLine("ADAM-6060 stand-in listening on {0}:{1}. Press Enter to stop.", address, module.Port);
            Console.ReadLine();
            module.Stop();
        }
    }
}
