// Stands in for the game server: the console start, `--port N` (default 5123).
using System;
using System.Threading;

namespace GameServer {
    public static class Program {
        public static void Main(string[] args) {
            int port = 5123;
            for (int i = 0; i + 1 < args.Length; i++) {
                if (args[i] == "--port") {
                    port = int.Parse(args[i + 1]);
                }
            }
            Server server = new Server(port) { verbose = true };
            server.Start();
            Console.WriteLine("Game server stand-in ready on " + server.Url + " (Ctrl+C to stop)");
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
        }
    }
}
