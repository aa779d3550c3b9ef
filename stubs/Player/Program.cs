// The stand-in player's command line: dotnet run --project stubs/Player -- [--scene Game|Entry|AnalyticsEntry] [--seed N] [--data DIR]
using System;
using System.IO;

namespace Player
{
    internal static class Program
    {
        static int Main(string[] args)
        {
            string scene = "Game";
            int seed = Environment.TickCount & 0xFFFF;
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".colorlines");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--scene": scene = args[i + 1]; break;
                    case "--seed": seed = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: Player [--scene Game|Entry|AnalyticsEntry] [--seed N] [--data DIR]");
                        return 2;
                }
            }
            Console.WriteLine("seed " + seed + ", data folder " + data);
            var player = new GamePlayer(scene, seed, data, Console.WriteLine);
            Console.WriteLine(player.Screen());
            string line;
            while (!player.HasQuit && (line = Console.ReadLine()) != null)
                player.Execute(line);
            if (!player.HasQuit) player.Execute("quit");
            return 0;
        }
    }
}
