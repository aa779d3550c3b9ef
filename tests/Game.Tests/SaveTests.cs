/*
 * Saves a classic game and checks that it can be continued or dropped, and that level mode saves
 * nothing. The first test shares one data folder between two sessions with different seeds, so
 * only the save can reproduce the board and next balls. The other tests check that choosing a new
 * game clears the saved map, and that level mode shows every prop, highlights no level in help and
 * leaves the prefs without a saved map.
 */
using System;
using System.IO;
using System.Linq;

namespace Game.Tests
{
    /// <summary>Save a classic game and continue it later.</summary>
    public class SaveTests
    {

        /// <summary>
        /// Returns the trimmed screen line holding the next balls.
        /// </summary>
        static string Next(string screen) { return screen.Split('\n').First(l => l.Contains("next:")).Trim(); }

        [Fact]
        public void SavedGameContinuesInALaterRun()
        {
            string data = Session.NewDataFolder();
            string[] board;
            string next;
            // `Keep` is set on the first session, whose data folder the second one reuses.
            using (var first = new Session(seed: 3, data: data) { Keep = true })
            {
                first.Do("click Canvas/UI_Lobby/BG/ClassicBtn", "click Canvas/UI_GameDifficulty/BG/IntermediateBtn");
                board = first.Board();
                next = Next(first.Screen);
                // Escape opens the pause screen, and its save button stores the game and returns
                // to the lobby.
                first.Do("key Escape", "click Canvas/UI_Pause/BG/SaveBtn");
                Assert.Contains("[UI_Lobby]", first.Screen);
                Assert.DoesNotContain("[UI_Game]", first.Screen);
                first.Do("quit");
            }
            // A different seed, so a matching board can only come from the save.
            using var second = new Session(seed: 4, data: data);
            second.Do("click Canvas/UI_Lobby/BG/ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn");
            // Choosing Primary still asks whether to continue the stored game.
            Assert.Contains("[UI_LoadTips]", second.Screen);
            second.Do("click Canvas/UI_LoadTips/BG/Root/SaveGame");
            Assert.Equal(board, second.Board());
            Assert.Equal(next, Next(second.Screen));
            // The level text follows the saved Intermediate game, not the Primary button just
            // pressed.
            Assert.Contains("BG/ModelText: 经典模式  中级", second.Screen);
            Assert.Contains("BG/Score: 0", second.Screen);
            // Play goes on: a ball steps to an empty neighbour.
            int y = Array.FindIndex(board, r => r.Substring(0, 8).Zip(r.Substring(1), (a, b) => a != '.' && b == '.').Contains(true));
            int x = Enumerable.Range(0, 8).First(i => board[y][i] != '.' && board[y][i + 1] == '.');
            // A one-step move to an adjacent empty cell has a path at any level.
            second.Do("cell " + x + " " + y, "cell " + (x + 1) + " " + y);
            Assert.Equal(board[y][x], second.Board()[y][x + 1]);
        }

        [Fact]
        public void NewGameDropsTheSave()
        {
            using var s = Session.Continue(new[] { "0........", ".........", ".........", ".........", ".........", ".........", ".........", ".........", "........." }, "123", 2);
            // Continue chose 继续; start over from the lobby with the pause button and 新游戏.
            s.Do("click Canvas/UI_Game/BG/PauseBtn", "click Canvas/UI_Pause/BG/SaveBtn",
                "click Canvas/UI_Lobby/BG/ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn",
                "click Canvas/UI_LoadTips/BG/Root/NewGame");
            // The new game runs at Primary, not the saved level 2.
            Assert.Contains("BG/ModelText: 经典模式  初级", s.Screen);
            Assert.Equal(3, s.Balls());
            // Choosing the new game empties the saved map.
            Assert.Contains("\"SaveMap\":\"\"", s.SavedPrefs());
        }

        [Fact]
        public void ALevelModeGameShowsEveryPropHighlightsNoLevelAndItsPauseSavesNothing()
        {
            using var s = new Session();
            // Opens level mode at its first level.
            s.Do("click Canvas/UI_Lobby/BG/CheckpointBtn", "click Canvas/UI_GameCheckpoint/BG/Page/Page1/Checkpoint0/Unlock");
            foreach (string prop in new[] { "BallProp", "BallTypeProp", "ChangeProp" })
                Assert.Contains("button Canvas/UI_Game/BG/Props/" + prop, s.Screen);
            s.Do("click Canvas/UI_Game/BG/HelpBtn");
            foreach (string level in new[] { "PrimaryText", "IntermediateText", "SeniorText" })
                Assert.NotEqual(UnityEngine.Color.red, Player.GamePlayer.Find("Canvas/UI_Help/BG/" + level).GetComponent<UnityEngine.UI.Text>().color);
            s.Do("click Canvas/UI_Help/BG/GoBack", "click Canvas/UI_Game/BG/PauseBtn");
            // In level mode the pause save button is labelled as an exit.
            Assert.Contains("button Canvas/UI_Pause/BG/SaveBtn (退出)", s.Screen);
            s.Do("click Canvas/UI_Pause/BG/SaveBtn");
            Assert.Contains("[UI_Lobby]", s.Screen);
            // Leaving a level-mode game writes no saved map key at all.
            Assert.DoesNotContain("SaveMap", s.SavedPrefs());
        }
    }
}
