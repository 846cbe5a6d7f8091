// Stand-in game server and back office, console start:
//   dotnet run --project stubs/GameServer -- [--port 9933] [--http-port 8080] [--data path] [--round SECONDS]
//       [--reveal SECONDS] [--stop-betting SECONDS] [--power-chance 0.2] [--seed N] [--no-save] [--quiet]
// Defaults come from the data file's "settings"; commands are read from standard input (help).
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerSettings s = new ServerSettings();
            string dataPath = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataPath = args[++i];
            }
            s.DataPath = dataPath ?? Path.Combine(AppContext.BaseDirectory, "users.json");
            FileSettings fs = DataFile.Load(s.DataPath).settings;
            s.Port = fs.port;
            s.HttpPort = fs.http_port;
            s.RoundSeconds = fs.round;
            s.RevealSeconds = fs.reveal;
            s.PowerChance = fs.power_chance;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string next() => ++i < args.Length ? args[i] : throw new ArgumentException(args[i - 1] + " needs a value");
                    switch (args[i])
                    {
                        case "--port": s.Port = int.Parse(next()); break;
                        case "--http-port": s.HttpPort = int.Parse(next()); break;
                        case "--data": next(); break;
                        case "--round": s.RoundSeconds = int.Parse(next()); break;
                        case "--reveal": s.RevealSeconds = double.Parse(next(), CultureInfo.InvariantCulture); break;
                        case "--stop-betting": s.StopBettingSeconds = int.Parse(next()); break;
                        case "--power-chance": s.PowerChance = double.Parse(next(), CultureInfo.InvariantCulture); break;
                        case "--seed": s.Seed = int.Parse(next()); break;
                        case "--no-save": s.Save = false; break;
                        case "--quiet": s.Quiet = true; break;
                        default: throw new ArgumentException("unknown argument " + args[i]);
                    }
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }

            Server server = new Server();
            server.Start(s);
            Console.WriteLine("type help for commands");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string answer = server.Command(line);
                if (answer == "quit") break;
                if (answer.Length > 0) Console.WriteLine(answer);
            }
            // Without a console (standard input closed) the server runs until it is stopped.
            if (line == null) Thread.Sleep(Timeout.Infinite);
            server.Stop();
            return 0;
        }
    }
}
