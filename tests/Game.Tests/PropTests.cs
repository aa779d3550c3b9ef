/*
 * Tests the three props: removing one ball, removing every ball of one colour, and swapping two
 * balls. Each game is set up by `Session.Continue` with extra prefs built by `Prefs`; the prop
 * flags make the buttons present and the free flags grant a single use. A prop is armed by
 * clicking its button, which enlarges it, and then used by clicking a cell. The tests check gold
 * costs and refusals, disarming, line clears after a swap, dealing when the board empties, and how
 * classic scores unlock the props one by one.
 */
using System.Collections.Generic;
using System.Linq;
using Player;

namespace Game.Tests
{
    /// <summary>The props remove one ball, remove a colour, swap two balls.</summary>
    public class PropTests
    {
        /// <summary>
        /// Path prefix of the prop buttons on the game screen.
        /// </summary>
        const string Props = "Canvas/UI_Game/BG/Props/";

        /// <summary>
        /// Turns key/value tuples into extra prefs for `Session.Continue`; a repeated key makes
        /// `ToDictionary` throw.
        /// </summary>
        static Dictionary<string, object> Prefs(params (string key, object value)[] pairs)
        {
            return pairs.ToDictionary(p => p.key, p => p.value);
        }

        /// <summary>
        /// Reads the x scale of a prop button: 1.5 while armed, 1 otherwise.
        /// </summary>
        static float Scale(string path) { return GamePlayer.Find(path).transform.localScale.x; }

        [Fact]
        public void RemoveOneBallCostsTwoGoldAndOnlyOnABall()
        {
            var board = new[] { "01.......", ".........", ".........", ".........", ".........", ".........", ".........", ".........", "........2" };
            // Default gold is 10, enough for the 2-gold removal.
            using var s = Session.Continue(board, "345", 1, more: Prefs(("IsBallProp", "True")));
            s.Do("click " + Props + "BallProp");
            Assert.Contains("BG/PropText: 点击消除任意一个球(消耗2个金币)", s.Screen);
            // The armed button is enlarged.
            Assert.Equal(1.5f, Scale(Props + "BallProp"));
            // An empty cell consumes nothing: still three balls and 10 gold.
            s.Do("cell 4 4");
            Assert.Equal(3, s.Balls());
            Assert.Contains("BG/Gold/Text: 10", s.Screen);
            // Clicking the 1 at (1,0) removes it and costs 2 gold (10 to 8), and the prop disarms,
            // so its hint text goes.
            s.Do("cell 1 0");
            Assert.Equal("0........", s.Board()[0]);
            Assert.Contains("BG/Gold/Text: 8", s.Screen);
            Assert.DoesNotContain("BG/PropText", s.Screen);

            // A second press disarms it: a ball click then only selects.
            s.Do("click " + Props + "BallProp", "click " + Props + "BallProp", "cell 0 0");
            Assert.Equal(1f, Scale(Props + "BallProp"));
            // In row 0's screen line the selected ball is drawn as its colour followed by an
            // asterisk.
            Assert.Equal("0*", s.Screen.Split('\n').First(l => l.StartsWith("    0 ")).Substring(7, 2));
        }

        [Fact]
        public void WithoutGoldNothingIsArmedUnlessAFreeUseIsHeld()
        {
            var board = new[] { "01.......", ".........", ".........", ".........", ".........", ".........", ".........", ".........", "........2" };
            // One gold is below the cost of 2, so pressing the button shows the not-enough-gold
            // tip instead of arming.
            using var poor = Session.Continue(board, "345", 1, more: Prefs(("IsBallProp", "True"), ("Gold", 1)));
            poor.Do("click " + Props + "BallProp");
            Assert.Contains("BG/TipsText: 金币不足", poor.Screen);
            poor.Do("cell 1 0");
            // The prop never armed, so the click does not remove the ball.
            Assert.Equal(3, poor.Balls());

            // A held free use arms the prop even at 0 gold.
            using var free = Session.Continue(board, "345", 1, more: Prefs(("IsBallProp", "True"), ("Gold", 0), ("IsBallPropFree", "True")));
            free.Do("click " + Props + "BallProp", "cell 1 0");
            Assert.Equal(2, free.Balls());
            // The free use spends no gold.
            Assert.Contains("BG/Gold/Text: 0", free.Screen);
            // The free use is gone after one removal, so 0 gold is refused again.
            free.Do("click " + Props + "BallProp");
            Assert.Contains("BG/TipsText: 金币不足", free.Screen);
        }

        [Fact]
        public void RemoveAColourTakesEveryBallOfItForFourGold()
        {
            // The 1s sit at (4,0), (5,0) and (8,8), away from each other.
            var board = new[] { "000.11...", ".........", ".........", ".........", ".........", ".........", ".........", ".........", "2.......1" };
            using var s = Session.Continue(board, "345", 1, more: Prefs(("IsBallTypeProp", "True")));
            s.Do("click " + Props + "BallTypeProp");
            Assert.Contains("BG/PropText: 消除所有相同颜色的球(消耗4个金币)", s.Screen);
            s.Do("cell 4 0");
            // Clicking one 1 removes all three of them, wherever they are, and leaves the 0s and
            // the 2.
            Assert.Equal("000......", s.Board()[0]);
            Assert.Equal("2........", s.Board()[8]);
            // 10 - 4 = 6 gold.
            Assert.Contains("BG/Gold/Text: 6", s.Screen);
        }

        [Fact]
        public void SwapTradesCellsAndALineClearsFromEitherCell()
        {
            // Row 0 has four 0s and a 1 at (4,0); the 0 at (4,1) fits the gap.
            var board = new[] { "00001....", "....0....", ".........", ".........", ".........", ".........", ".........", ".........", "2........" };
            using var plain = Session.Continue(board, "345", 1, more: Prefs(("IsChangeProp", "True")));
            // Swaps the 0 at (0,0) with the 2 at (0,8).
            plain.Do("click " + Props + "ChangeProp", "cell 0 0", "cell 0 8");
            Assert.Equal('2', plain.Board()[0][0]);
            Assert.Equal('0', plain.Board()[8][0]);
            // A swap deals no balls: 5 + 1 + 1 = 7 stay on the board.
            Assert.Equal(7, plain.Balls());
            // The swap costs 2 gold: 10 becomes 8.
            Assert.Contains("BG/Gold/Text: 8", plain.Screen);

            // The same swap is run in both click orders.
            foreach (var (first, second) in new[] { ("cell 4 0", "cell 4 1"), ("cell 4 1", "cell 4 0") })
            {
                using var s = Session.Continue(board, "345", 1, more: Prefs(("IsChangeProp", "True"), ("IsChangePropFree", "True")));
                s.Do("click " + Props + "ChangeProp", first, second);
                // The swap puts a 0 at (4,0), making five 0s in row 0, which clear; the 1 ends up
                // at (4,1).
                Assert.Equal(".........", s.Board()[0]);
                Assert.Equal("....1....", s.Board()[1]);
                // Only the 1 and the 2 remain; the free use spends nothing and the clear adds one
                // gold, so 10 + 1 = 11.
                Assert.Equal(2, s.Balls());
                Assert.Contains("BG/Gold/Text: 11", s.Screen);
            }
        }

        [Fact]
        public void APropThatEmptiesTheBoardBringsThreeBalls()
        {
            var board = new[] { "0........", ".........", ".........", ".........", ".........", ".........", ".........", ".........", "........." };
            using var s = Session.Continue(board, "345", 1, more: Prefs(("IsBallProp", "True")));
            // Removing the only ball leaves the board empty, which deals the next balls "345".
            s.Do("click " + Props + "BallProp", "cell 0 0");
            Assert.Equal(3, s.Balls());
            Assert.Equal("345", string.Concat(string.Concat(s.Board()).Where(ch => ch != '.').OrderBy(ch => ch)));
        }

        [Fact]
        public void ClassicScoresUnlockThePropsInTurn()
        {
            var line = new[] { "0000.....", "....0....", ".........", ".........", ".........", ".........", ".........", ".........", "1........" };
            using var fresh = Session.Continue(line, "234", 1);
            // With no props unlocked, no prop path appears on the screen at all.
            Assert.DoesNotContain(Props, fresh.Screen);
            // Clearing a line from score 0 to 10 unlocks the ball prop and opens the unlock screen
            // with its description.
            fresh.Do("cell 4 1", "cell 4 0");
            Assert.Contains("button " + Props + "BallProp", fresh.Screen);
            Assert.Contains("BG/Root/Content: 点击消除任意一个球(消耗2个金币)", fresh.Screen);
            // The trial button closes the unlock screen.
            fresh.Do("click Canvas/UI_UnlockProp/BG/Root/TrialBtn");
            Assert.DoesNotContain("[UI_UnlockProp]", fresh.Screen);
            fresh.Do("click " + Props + "BallProp", "cell 0 8");
            // The clear added one gold (11) and the trial use of the prop cost nothing.
            Assert.Contains("BG/Gold/Text: 11", fresh.Screen);

            // Going from score 20 to 30 with the ball prop held unlocks the swap prop, and not yet
            // the colour prop.
            using var second = Session.Continue(line, "234", 1, score: 20, more: Prefs(("IsBallProp", "True")));
            second.Do("cell 4 1", "cell 4 0");
            Assert.Contains("button " + Props + "ChangeProp", second.Screen);
            Assert.DoesNotContain("button " + Props + "BallTypeProp", second.Screen);
            Assert.Contains("BG/Root/Content: 交换两个球的位置(消耗2个金币)", second.Screen);

            // From 45 to 55 with the first two props held, the colour prop unlocks.
            using var third = Session.Continue(line, "234", 1, score: 45, more: Prefs(("IsBallProp", "True"), ("IsChangeProp", "True")));
            third.Do("cell 4 1", "cell 4 0");
            Assert.Contains("button " + Props + "BallTypeProp", third.Screen);
            Assert.Contains("BG/Root/Content: 消除所有相同颜色的球(消耗4个金币)", third.Screen);
        }
    }
}
