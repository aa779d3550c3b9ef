using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Game.Tests
{
    /// <summary>Level mode: choose a level, reach its target score, unlock the next.</summary>
    public class CheckpointTests
    {
        const string List = "Canvas/UI_GameCheckpoint/BG/";
        const string Level1 = "click " + List + "Page/Page1/Checkpoint0/Unlock";


        static readonly (int x, int y)[] Lines = { (1, 0), (0, 1), (1, 1), (1, -1) };

        /// <summary>The longest line of the ball's colour through (tx, ty) once the ball has moved there from (fx, fy).</summary>
        static int Run(string[] b, int fx, int fy, int tx, int ty)
        {
            char c = b[fy][fx];
            Func<int, int, bool> same = (x, y) => x >= 0 && y >= 0 && x < 9 && y < 9 && (x != fx || y != fy) && b[y][x] == c;
            return Lines.Max(d =>
            {
                int n = 1;
                for (int k = 1; same(tx + k * d.x, ty + k * d.y); k++) n++;
                for (int k = 1; same(tx - k * d.x, ty - k * d.y); k++) n++;
                return n;
            });
        }

        /// <summary>The empty cells a ball at (x, y) reaches along a free path.</summary>
        static HashSet<(int, int)> Reach(string[] b, int x, int y)
        {
            var seen = new HashSet<(int, int)>();
            var todo = new Queue<(int x, int y)>(new[] { (x, y) });
            while (todo.Count > 0)
            {
                var p = todo.Dequeue();
                foreach (var (nx, ny) in new[] { (p.x + 1, p.y), (p.x - 1, p.y), (p.x, p.y + 1), (p.x, p.y - 1) })
                    if (nx >= 0 && ny >= 0 && nx < 9 && ny < 9 && b[ny][nx] == '.' && seen.Add((nx, ny))) todo.Enqueue((nx, ny));
            }
            return seen;
        }

        /// <summary>Every move of a ball to an empty cell, and whether a free path leads there.</summary>
        static IEnumerable<(int fx, int fy, int tx, int ty, bool path)> Moves(string[] b)
        {
            return from fy in Enumerable.Range(0, 9) from fx in Enumerable.Range(0, 9) where b[fy][fx] != '.'
                   let reach = Reach(b, fx, fy)
                   from ty in Enumerable.Range(0, 9) from tx in Enumerable.Range(0, 9) where b[ty][tx] == '.'
                   select (fx, fy, tx, ty, reach.Contains((tx, ty)));
        }

        /// <summary>
        /// Plays the level until the result screen shows (or until stop holds): each move takes a ball along
        /// a free path to the cell where its colour's line grows longest (to win) or stays shortest.
        /// </summary>
        static void Play(Session s, bool toWin, Func<string[], bool> stop = null)
        {
            for (int turn = 0; turn < 100 && !s.Screen.Contains("[UI_GameOver]"); turn++)
            {
                string[] b = s.Board();
                if (stop != null && stop(b)) return;
                // The line the ball leaves counts against the move, so a line is not traded for one as long.
                var moves = Moves(b).Where(m => m.path).Select(m => (m, run: 10 * Run(b, m.fx, m.fy, m.tx, m.ty) - Run(b, m.fx, m.fy, m.fx, m.fy)));
                var best = (toWin ? moves.OrderByDescending(v => v.run) : moves.OrderBy(v => v.run)).First().m;
                s.Do("cell " + best.fx + " " + best.fy, "cell " + best.tx + " " + best.ty);
            }
            Assert.Contains("[UI_GameOver]", s.Screen);
        }

        [Fact]
        public void FreshDataOpensLevelOneOnlyAndThePagesFlip()
        {
            using var s = new Session();
            s.Do("click Canvas/UI_Lobby/BG/CheckpointBtn");
            Assert.Contains("button " + List + "Page/Page1/Checkpoint0/Unlock (1)", s.Screen);
            Assert.Contains("BG/Page/Page1/Checkpoint1/Lock/Text: 2", s.Screen);
            Assert.Contains("BG/Page/Page1/Checkpoint14/Lock/Text: 15", s.Screen);
            Assert.Single(s.Screen.Split('\n'), l => l.Contains("/Unlock"));
            Assert.Contains("BG/PageSpot/Spot0/Light", s.Screen);

            s.Do("click " + List + "NextBtn");
            Assert.Contains("BG/Page/Page2/Checkpoint0/Lock/Text: 16", s.Screen);
            Assert.Contains("BG/Page/Page2/Checkpoint14/Lock/Text: 30", s.Screen);
            Assert.DoesNotContain("Page1", s.Screen);
            Assert.DoesNotContain("/Unlock", s.Screen);
            Assert.Contains("BG/PageSpot/Spot1/Light", s.Screen);
            // The last page has no next one.
            s.Do("click " + List + "NextBtn");
            Assert.Contains("BG/Page/Page2/Checkpoint14/Lock/Text: 30", s.Screen);

            s.Do("click " + List + "PreviousBtn");
            Assert.Contains("button " + List + "Page/Page1/Checkpoint0/Unlock (1)", s.Screen);
            Assert.Contains("BG/Page/Page1/Checkpoint14/Lock/Text: 15", s.Screen);
            Assert.DoesNotContain("Page2", s.Screen);
            Assert.Contains("BG/PageSpot/Spot0/Light", s.Screen);
        }

        [Fact]
        public void ReachingTheTargetWinsUnlocksTheNextLevelAndStarsThisOne()
        {
            using var s = new Session();
            s.Do("click Canvas/UI_Lobby/BG/CheckpointBtn", Level1);
            Assert.Contains("BG/ModelText: 第1关  目标积分:10", s.Screen);
            Play(s, true);
            Assert.Contains("BG/Win/Text: 过关成功", s.Screen);
            Assert.DoesNotContain("BG/Loser", s.Screen);

            s.Do("click Canvas/UI_GameOver/BG/GoBackBtn", "click Canvas/UI_Lobby/BG/CheckpointBtn");
            Assert.Contains("button " + List + "Page/Page1/Checkpoint1/Unlock (2)", s.Screen);
            Assert.Contains("BG/Page/Page1/Checkpoint2/Lock/Text: 3", s.Screen);
            Assert.Contains("BG/Page/Page1/Checkpoint0/Star: ★", s.Screen);
            Assert.DoesNotContain("Checkpoint1/Star", s.Screen);

            // Level 1 again: the furthest level stays 2 and the star list keeps one entry.
            s.Do(Level1);
            Play(s, true);
            s.Do("click Canvas/UI_GameOver/BG/GoBackBtn", "click Canvas/UI_Lobby/BG/CheckpointBtn");
            Assert.Contains("BG/Page/Page1/Checkpoint2/Lock/Text: 3", s.Screen);
            Assert.Contains("\"PassValue\":2", s.SavedPrefs());
            Assert.Contains("\"StarUnlockList\":\"1\"", s.SavedPrefs());
        }

        [Fact]
        public void AFullBoardBeforeTheTargetLosesAndUnlocksNothing()
        {
            // The last level, on the second page: its 300 points stay out of reach while the board fills.
            string data = Session.NewDataFolder();
            Session.WritePrefs(data, new Dictionary<string, object> { ["PassValue"] = 30 });
            using var s = new Session(data: data);
            s.Do("click Canvas/UI_Lobby/BG/CheckpointBtn", "click " + List + "NextBtn", "click " + List + "Page/Page2/Checkpoint14/Unlock");
            Assert.Contains("BG/ModelText: 第30关  目标积分:300", s.Screen);
            // Levels check paths, unlike classic level 1: a walled-in ball stays put.
            Play(s, false, b => Moves(b).Any(m => !m.path));
            string[] board = s.Board();
            var walled = Moves(board).First(m => !m.path);
            s.Do("cell " + walled.fx + " " + walled.fy, "cell " + walled.tx + " " + walled.ty);
            Assert.Contains("不能移动到这个位置", s.Screen);
            Assert.Equal(board, s.Board());

            Play(s, false);
            Assert.Contains("BG/Loser/Text: 过关失败", s.Screen);
            Assert.DoesNotContain("BG/Win", s.Screen);
            s.Do("click Canvas/UI_GameOver/BG/GoBackBtn", "click Canvas/UI_Lobby/BG/CheckpointBtn");
            Assert.Contains("button " + List + "Page/Page2/Checkpoint14/Unlock (30)", s.Screen);
            Assert.DoesNotContain("Star", s.Screen);
            Assert.Contains("\"PassValue\":30", s.SavedPrefs());
        }

        [Fact]
        public void BackReturnsToTheLobbyAndEscapeQuits()
        {
            using var s = new Session();
            s.Do("click Canvas/UI_Lobby/BG/CheckpointBtn", "click " + List + "GoBack");
            Assert.Contains("[UI_Lobby]", s.Screen);
            Assert.DoesNotContain("[UI_GameCheckpoint]", s.Screen);

            s.Do("click Canvas/UI_Lobby/BG/CheckpointBtn", "key Escape");
            Assert.True(s.Player.HasQuit);
            Assert.True(s.Logged("currentActivity.AppQuit()"));
        }
    }
}
