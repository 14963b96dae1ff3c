// Stand-in for the game's servers (the Alliance 1v1 match server lives in MatchServer.cs).
// Usage: dotnet run --project stubs/GameServer [-- <data file>]; the data file (default data/server.json,
// found from the current folder up) names the API port ("port") and holds every reply (see Server.cs);
// the Alliance 1v1 match server (MatchServer.cs) runs beside it on "match_port" with match.json from
// the same folder.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : FindDataFile();
            JObject data = JObject.Parse(File.ReadAllText(path));
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            var server = new Server(data, dir);
            server.Start(data.Value<int>("port"));
            int matchPort = MatchServer.Start(data.Value<int>("match_port"), Path.Combine(dir, "match.json"));
            Console.WriteLine("server: " + path + " on 127.0.0.1:" + server.Port + ", match server on 127.0.0.1:" + matchPort);
            Thread.Sleep(Timeout.Infinite);
        }

        private static string FindDataFile()
        {
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "data", "server.json");
                if (File.Exists(path)) return path;
            }
            throw new FileNotFoundException("data/server.json");
        }
    }
}
