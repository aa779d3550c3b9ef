// Test helper: one run of the stand-in player on its own data folder, driven by typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Player;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class Session : IDisposable
    {
        public readonly GamePlayer Player;
        public readonly string Data;
        public readonly List<string> Output = new List<string>();
        /// <summary>Keeps the data folder for a later run.</summary>
        public bool Keep;

        public Session(string scene = "Game", int seed = 1, string data = null)
        {
            Data = data ?? NewDataFolder();
            Directory.CreateDirectory(Data);
            Player = new GamePlayer(scene, seed, Data, Output.Add);
        }

        /// <summary>A fresh data folder under the temp folder, for one run or a run and its later one.</summary>
        public static string NewDataFolder() { return Path.Combine(Path.GetTempPath(), "colorlines-test-" + Guid.NewGuid().ToString("N")); }

        /// <summary>Runs the commands; returns the screen after the last.</summary>
        public string Do(params string[] commands)
        {
            foreach (string c in commands) Assert.True(Player.Execute(c), "command refused: " + c);
            return Player.Screen();
        }

        public string Screen { get { return Player.Screen(); } }

        public bool Logged(string text) { return Player.Log.Any(l => l.Contains(text)); }

        /// <summary>Writes PlayerPrefs before a run starts, as an earlier run would have saved them.</summary>
        public static void WritePrefs(string data, Dictionary<string, object> prefs)
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
        }

        /// <summary>The PlayerPrefs file as the run saved it.</summary>
        public string SavedPrefs() { return File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")); }

        /// <summary>
        /// A saved classic game (rows of 9 digits or '.', top row first) that the run then continues:
        /// Classic, a level, 继续.
        /// </summary>
        public static Session Continue(string[] rows, string next, int level, int score = 0, Dictionary<string, object> more = null, int seed = 1)
        {
            string data = NewDataFolder();
            var map = string.Join(",", string.Concat(rows).Select(ch => ch == '.' ? "-1" : ch.ToString()));
            var prefs = new Dictionary<string, object>
            {
                ["SaveMap"] = map,
                ["SaveBall"] = string.Join(",", next.ToCharArray()),
                ["SaveScore"] = score,
                ["SaveLevel"] = level,
            };
            if (more != null) foreach (var p in more) prefs[p.Key] = p.Value;
            WritePrefs(data, prefs);
            var s = new Session(seed: seed, data: data);
            s.Do("click Canvas/UI_Lobby/BG/ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn", "click Canvas/UI_LoadTips/BG/Root/SaveGame");
            return s;
        }

        /// <summary>No line anywhere: neighbours in every direction differ. Free cells are given.</summary>
        public static string[] FullBoard(params (int x, int y)[] free)
        {
            var rows = new string[9];
            for (int y = 0; y < 9; y++)
                rows[y] = string.Concat(Enumerable.Range(0, 9).Select(x => free.Contains((x, y)) ? "." : ((x + 2 * y) % 7).ToString()));
            return rows;
        }

        /// <summary>The board as the screen shows it: 9 rows of 9 cells, '.' empty.</summary>
        public string[] Board()
        {
            var lines = Screen.Split('\n').Select(l => l.TrimEnd()).ToList();
            int at = lines.FindIndex(l => l.Contains("board ("));
            Assert.True(at >= 0, "no board on the screen");
            return lines.Skip(at + 2).Take(9).Select(l => string.Concat(l.Substring(6).Where(ch => ch != ' ' && ch != '*'))).ToArray();
        }

        public int Balls() { return Board().Sum(r => r.Count(ch => ch != '.')); }

        public void Dispose()
        {
            if (!Keep && Directory.Exists(Data)) Directory.Delete(Data, true);
        }
    }
}
