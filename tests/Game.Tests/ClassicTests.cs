/*
 * Plays classic mode end to end through a `Session`, which takes text commands in `Do` ("click" a
 * UI path, "cell x y", "key" a key name) and exposes the rendered `Screen`, the `Board()` rows and
 * the ball count. Tests either start from the lobby or call `Session.Continue` with a board, a
 * next-ball string and a level, then act on it. `Board()` is indexed row first, so "cell x y"
 * lands in `Board()[y][x]`. The tests cover the lobby keys, moving with and without a free path,
 * line clearing and scoring, dealing the next balls, game over, and blocked input while a ball
 * walks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Game.Tests
{
    /// <summary>The game starts at the lobby and classic mode plays from start to game over.</summary>
    public class ClassicTests
    {
        /// <summary>
        /// Path prefix shared by every lobby button clicked here.
        /// </summary>
        const string Lobby = "Canvas/UI_Lobby/BG/";

        [Fact]
        public void LobbyShowsGoldKeepsThePrefsOnSpaceAndEscapeQuits()
        {
            using var s = new Session();
            // A fresh session starts with 10 gold in the lobby.
            Assert.Contains("BG/Gold/GoldValue/Text: 10", s.Screen);
            s.Do("key Space");
            // Space writes the prefs JSON into the session's data folder.
            Assert.True(File.Exists(Path.Combine(s.Data, "PlayerPrefs.json")));
            s.Do("key Escape");
            Assert.True(s.Player.HasQuit);
            Assert.True(s.Logged("currentActivity.AppQuit()"));
        }

        [Fact]
        public void ClassicLevelOneStartsWithThreeBallsAndMovesAnywhere()
        {
            using var s = new Session();
            // The Primary difficulty button starts level 1.
            s.Do("click " + Lobby + "ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn");
            Assert.Equal(3, s.Balls());
            // Three next balls are always shown, each as one digit.
            Assert.Matches(@"next: \d \d \d", s.Screen);

            // Level 1 needs no free path: a walled-in ball still moves.
            using var walled = Session.Continue(new[] { "0.1......", "11.......", ".........", ".........", ".........", ".........", ".........", ".........", "........2" }, "345", 1);
            // The 0 at (0,0) can reach only (1,0), because the 1s at (2,0), (0,1) and (1,1)
            // enclose both cells, so (5,5) has no path.
            walled.Do("cell 0 0", "cell 5 5");
            // The start cell is emptied and the ball sits at x 5, y 5.
            Assert.Equal('.', walled.Board()[0][0]);
            Assert.Equal('0', walled.Board()[5][5]);
        }

        [Fact]
        public void HigherLevelsNeedAFreePath()
        {
            var board = new[] { "0.1......", "11.......", ".........", ".........", ".........", ".........", ".........", ".........", "........2" };
            using var s = Session.Continue(board, "345", 2);
            // Same walled ball at level 2: the move is refused, the ball stays and the can't-move
            // message shows.
            s.Do("cell 0 0", "cell 5 5");
            Assert.Equal('0', s.Board()[0][0]);
            Assert.Contains("不能移动到这个位置", s.Screen);
            // A ball with a path walks it and lands on the cell.
            s.Do("cell 8 8", "cell 8 0");
            // Column 8 is empty above the 2, so it walks from (8,8) to (8,0).
            Assert.Equal('2', s.Board()[0][8]);
        }

        [Fact]
        public void FiveInALineClearsAndScores()
        {
            // Row 0 holds four 0s; moving the 0 at (4,1) into (4,0) makes five.
            var board = new[] { "0000.....", "....0....", ".........", ".........", ".........", ".........", ".........", ".........", "1........" };
            using var s = Session.Continue(board, "234", 1, score: 30);
            Assert.Contains("BG/Score: 30", s.Screen);
            s.Do("cell 4 1", "cell 4 0");
            // Row 1 empties too, because its only ball was the one moved.
            Assert.Equal(new[] { ".........", "........." }, s.Board().Take(2));
            // Each of the five balls scores (5-5+1)*2 = 2, so 30 + 10 = 40.
            Assert.Contains("BG/Score: 40", s.Screen);
            // The clear also adds one gold: 10 becomes 11.
            Assert.Contains("BG/Gold/Text: 11", s.Screen);
            // Only the 1 at (0,8) is left: a move that clears deals no new balls, so the next
            // balls stay "2 3 4".
            Assert.Equal(1, s.Balls());
            Assert.Contains("next: 2 3 4", s.Screen);

            // Six in a line: (6-5+1)*2 = 4 a ball, 24 more.
            var six = new[] { "000.00...", "...0.....", ".........", ".........", ".........", ".........", ".........", ".........", "1........" };
            using var s6 = Session.Continue(six, "234", 1);
            // Filling the gap at (3,0) joins 000 and 00 into six 0s: 6 balls at 4 each gives 24.
            s6.Do("cell 3 1", "cell 3 0");
            Assert.Contains("BG/Score: 24", s6.Screen);
        }

        [Fact]
        public void ANewGameDealsOnlyItsOwnLevelsColours()
        {
            using var s = new Session(seed: 5);
            // A Senior game is saved first, then a Primary game is started as a new game, so the
            // saved board must not leak into it.
            s.Do("click " + Lobby + "ClassicBtn", "click Canvas/UI_GameDifficulty/BG/SeniorBtn",
                "click Canvas/UI_Game/BG/PauseBtn", "click Canvas/UI_Pause/BG/SaveBtn",
                "click " + Lobby + "ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn",
                "click Canvas/UI_LoadTips/BG/Root/NewGame");
            Assert.Contains("BG/ModelText: 经典模式  初级", s.Screen);
            // Every ball on the new board, and every next ball below, is one of the five colours 0
            // to 4.
            Assert.All(string.Concat(s.Board()).Where(ch => ch != '.'), ch => Assert.InRange(ch, '0', '4'));
            Assert.Matches(@"next: [0-4] [0-4] [0-4]", s.Screen);
        }

        [Fact]
        public void AMoveThatClearsNothingBringsTheNextBalls()
        {
            var board = new[] { "0........", ".........", ".........", ".........", ".........", ".........", ".........", ".........", "........." };
            using var s = Session.Continue(board, "123", 1);
            // No line forms, so the three next balls "123" join the board: 1 + 3 = 4 balls.
            s.Do("cell 0 0", "cell 4 4");
            string cells = string.Concat(s.Board());
            Assert.Equal(4, s.Balls());
            // The sorted ball characters show the moved 0 plus exactly the dealt 1, 2 and 3.
            Assert.Equal("0123", string.Concat(cells.Where(ch => ch != '.').OrderBy(ch => ch)));
            Assert.Matches(@"next: \d \d \d", s.Screen);
        }

        [Fact]
        public void AFullBoardEndsTheGameAndTheResultScreenRestartsOrLeaves()
        {
            using var s = Session.Continue(Session.FullBoard((7, 8), (8, 8)), "123", 1, score: 40);
            // One move on the nearly full board ends the game at score 40.
            s.Do("cell 6 8", "cell 7 8");
            Assert.Contains("[UI_GameOver]", s.Screen);
            Assert.Contains("BG/Score: 40", s.Screen);
            // With no stored high score, the final 40 becomes the high score.
            Assert.Contains("BG/HighScore: 40", s.Screen);
            // Game over empties the saved map in the prefs.
            Assert.Contains("\"SaveMap\":\"\"", s.SavedPrefs());

            s.Do("click Canvas/UI_GameOver/BG/RestartBtn");
            Assert.DoesNotContain("[UI_GameOver]", s.Screen);
            // Restart deals a fresh game of three balls at score 0.
            Assert.Equal(3, s.Balls());
            Assert.Contains("BG/Score: 0", s.Screen);

            // Each exit path needs its own game over, so the board is set up again.
            using var back = Session.Continue(Session.FullBoard((7, 8), (8, 8)), "123", 1);
            back.Do("cell 6 8", "cell 7 8", "click Canvas/UI_GameOver/BG/GoBackBtn");
            Assert.Contains("[UI_Lobby]", back.Screen);
            Assert.DoesNotContain("[UI_Game]", back.Screen);

            using var quit = Session.Continue(Session.FullBoard((7, 8), (8, 8)), "123", 1);
            // Escape on the result screen quits the app.
            quit.Do("cell 6 8", "cell 7 8", "key Escape");
            Assert.True(quit.Player.HasQuit);
        }

        [Fact]
        public void WhileABallMovesTheBoardPropsAndPauseTakeNoClick()
        {
            var board = new[] { "0........", ".........", ".........", ".........", ".........", ".........", ".........", ".........", "1........" };
            // `IsBallProp` set to "True" makes the ball prop button present, so clicking it is a
            // real test.
            using var s = Session.Continue(board, "234", 2, more: new Dictionary<string, object> { ["IsBallProp"] = "True" });
            s.Do("cell 0 0");
            // `ClickCell` returns whether the click was taken; this one starts the walk from (0,0)
            // to (8,8).
            Assert.True(s.Player.ClickCell(8, 8));
            // A tenth of a second in, the ball is still walking.
            s.Player.Run(0.1f);
            Assert.False(s.Player.Click("Canvas/UI_Game/BG/PauseBtn"));
            Assert.False(s.Player.Click("Canvas/UI_Game/BG/Props/BallProp"));
            // These cell clicks during the walk are dropped, so the 1 at (0,8) never moves.
            s.Player.ClickCell(0, 8);
            s.Player.ClickCell(4, 4);
            // Running for the settle time lets the walk finish before the checks.
            s.Player.Run(GamePlayerSettle);
            Assert.Equal('1', s.Board()[8][0]);
            Assert.DoesNotContain("[UI_Pause]", s.Screen);
            // Once the ball has landed, the pause button takes clicks again.
            Assert.True(s.Player.Click("Canvas/UI_Game/BG/PauseBtn"));
        }

        const float GamePlayerSettle = Player.GamePlayer.SettleSeconds;
    }
}
