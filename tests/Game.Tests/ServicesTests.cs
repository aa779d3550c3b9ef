/*
 * Checks the services around play: pause, help, shop purchases, free gold, leaderboard reports,
 * the rating prompt and remote parameters. Most tests either click through a fresh `Session` or
 * call `EndGame`, which writes a saved game at score 40 into the prefs, merged with prefs from an
 * earlier run and any overrides, and plays the one move that ends it. `Part` cuts one screen's
 * lines out of the rendered text, and `Count` counts matching log lines. Results are read from the
 * screen, the log and the `GameSave`, `GameDefine` and `SDKTool` static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Player;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>Pause, help, shop, free gold, leaderboard, rating prompt and remote parameters.</summary>
    public class ServicesTests
    {
        const string Lobby = "Canvas/UI_Lobby/BG/";
        const string Game = "Canvas/UI_Game/BG/";
        const string Pause = "Canvas/UI_Pause/BG/";
        /// <summary>
        /// Start of every logged rating prompt; the title follows it.
        /// </summary>
        const string Prompt = "ZYTools.RateWithTip title=";
        /// <summary>
        /// Log line expected once a score of 40 has been reported.
        /// </summary>
        const string Board = "Game Center leaderboard BestScore_WZLZ: 1. LocalPlayer 40";

        /// <summary>
        /// Two balls far apart, so no line forms.
        /// </summary>
        static readonly string[] Few = { "0........", ".........", ".........", ".........", ".........", ".........", ".........", ".........", "1........" };

        /// <summary>
        /// Continues a saved classic game at score 40 on the data folder (keeping what an earlier run saved there,
        /// with prefs and a remote parameters file added first), waits, and makes the last move: game over.
        /// </summary>
        static Session EndGame(Dictionary<string, object> prefs = null, string data = null, string parameters = null, float wait = 0, Action<Session> before = null)
        {
            // A new folder is used unless an earlier run's folder is passed in.
            data ??= Session.NewDataFolder();
            var all = new Dictionary<string, object>();
            string file = Path.Combine(data, "PlayerPrefs.json");
            // Prefs kept from an earlier run are carried over, numbers as `int` and every other
            // value read as a string, so the file must hold only numbers and strings.
            if (File.Exists(file))
                foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                    all[p.Key] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
            // One entry per cell in row order, -1 for an empty cell and the colour digit
            // otherwise, joined by commas.
            all["SaveMap"] = string.Join(",", string.Concat(Session.FullBoard((7, 8), (8, 8))).Select(ch => ch == '.' ? "-1" : ch.ToString()));
            all["SaveBall"] = "1,2,3";
            all["SaveScore"] = 40;
            all["SaveLevel"] = 1;
            // Overrides go in last, so a caller can replace even the saved-game keys.
            if (prefs != null) foreach (var p in prefs) all[p.Key] = p.Value;
            Session.WritePrefs(data, all);
            // The parameters file is written before the session starts, which is when the remote
            // values are read.
            if (parameters != null) File.WriteAllText(Path.Combine(data, ZYTools.ParamsFileName), parameters);
            var s = new Session(data: data);
            // The hook runs after the session exists but before the game loads, so static answer
            // flags set in it are in force at game over.
            before?.Invoke(s);
            // Continuing the stored game loads the score-40 board.
            s.Do("click " + Lobby + "ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn", "click Canvas/UI_LoadTips/BG/Root/SaveGame");
            // Lets played time pass before the final move.
            if (wait > 0) s.Player.Run(wait);
            // This move on the full board ends the game.
            s.Do("cell 6 8", "cell 7 8");
            Assert.Contains("[UI_GameOver]", s.Screen);
            return s;
        }

        /// <summary>The lines of one open screen.</summary>
        static string Part(string screen, string name)
        {
            // Skips to the screen's header line, then keeps it and every line up to the next
            // header; returns an empty string if the header is absent.
            var lines = screen.Split('\n').SkipWhile(l => l.Trim() != "[" + name + "]").ToList();
            return string.Join("\n", lines.Take(1).Concat(lines.Skip(1).TakeWhile(l => !l.StartsWith("["))));
        }

        /// <summary>
        /// Counts log lines containing the text, so repeated reports can be told apart.
        /// </summary>
        static int Count(Session s, string text) { return s.Player.Log.Count(l => l.Contains(text)); }

        static Color ColorOf(string path) { return GamePlayer.Find(path).GetComponent<Text>().color; }

        [Fact]
        public void PauseContinuesRestartsShowsTheHighScoreGivesGoldRanksAndRates()
        {
            // The stored high score of 77 is above the current score of 30.
            using var s = Session.Continue(Few, "234", 1, score: 30, more: new Dictionary<string, object> { ["HighScore"] = 77 });
            s.Do("click " + Game + "PauseBtn");
            // The pause screen shows the high score, not the current score.
            Assert.Contains("BG/Score: 77", Part(s.Screen, "UI_Pause"));
            s.Do("click " + Pause + "ContinueBtn");
            Assert.DoesNotContain("[UI_Pause]", s.Screen);

            // The gold button gives 5 (10 to 15) and closes the pause screen.
            s.Do("click " + Game + "PauseBtn", "click " + Pause + "GoldBtn");
            Assert.DoesNotContain("[UI_Pause]", s.Screen);
            Assert.Contains("BG/Gold/Text: 15", s.Screen);

            s.Do("click " + Game + "PauseBtn", "click " + Pause + "RankingBtn", "click " + Pause + "RateBtn");
            Assert.True(s.Logged("Game Center leaderboard"));
            Assert.True(s.Logged("OpenURL: itms-apps://itunes.apple.com/app/idYOUR_APP_ID?action=write-review"));

            // Help is opened under the pause screen; restarting from pause closes both and deals a
            // fresh game.
            s.Do("click " + Pause + "ContinueBtn", "click " + Game + "HelpBtn", "click " + Game + "PauseBtn", "click " + Pause + "RestartBtn");
            Assert.DoesNotContain("[UI_Pause]", s.Screen);
            Assert.DoesNotContain("[UI_Help]", s.Screen);
            Assert.Contains("BG/Score: 0", s.Screen);
            Assert.Equal(3, s.Balls());
        }

        [Fact]
        public void HelpOpensFromTheLobbyAndTheGameWithTheLevelHighlightedAndGoesBack()
        {
            using var s = new Session();
            s.Do("click " + Lobby + "HelpBtn");
            Assert.Contains("[UI_Help]", s.Screen);
            s.Do("click Canvas/UI_Help/BG/GoBack");
            Assert.DoesNotContain("[UI_Help]", s.Screen);

            s.Do("click " + Lobby + "ClassicBtn", "click Canvas/UI_GameDifficulty/BG/IntermediateBtn", "click " + Game + "HelpBtn");
            // The last header on screen is the topmost; help opens over the game.
            Assert.EndsWith("[UI_Help]", s.Screen.Split('\n').Last(l => l.StartsWith("[")));
            // Only the current Intermediate level's text is red.
            Assert.Equal(Color.red, ColorOf("Canvas/UI_Help/BG/IntermediateText"));
            Assert.NotEqual(Color.red, ColorOf("Canvas/UI_Help/BG/PrimaryText"));
            Assert.NotEqual(Color.red, ColorOf("Canvas/UI_Help/BG/SeniorText"));
            s.Do("click Canvas/UI_Help/BG/GoBack");
            Assert.DoesNotContain("[UI_Help]", s.Screen);
            Assert.Contains("[UI_Game]", s.Screen);
        }

        [Fact]
        public void ShopShowsPacksAndAnUnpaidPurchaseFails()
        {
            using var s = new Session();
            s.Do("click " + Lobby + "ShopBtn");
            string shop = Part(s.Screen, "UI_Shop");
            Assert.Contains("BG/Packs/Pack0/Reward: +10", shop);
            Assert.Contains("BG/Packs/Pack0/Price/Price: 6", shop);
            Assert.Contains("BG/Packs/Pack4/Reward: +300", shop);
            Assert.Contains("BG/Packs/Pack4/Price/Price: 98", shop);

            // `Click` returns true and the loading screen stays up until the store answers.
            Assert.True(s.Player.Click("Canvas/UI_Shop/BG/Packs/Pack0/Price"));
            Assert.Contains("[UI_Loading]", s.Screen);
            // After one second the store answers unpaid by default: loading closes and the failure
            // screen shows.
            s.Do("wait 1");
            Assert.DoesNotContain("[UI_Loading]", s.Screen);
            Assert.Contains("[UI_PurchaseFailed]", s.Screen);
            // A failed purchase adds no gold.
            Assert.Contains("BG/Gold/GoldValue/Text: 10", s.Screen);

            // The lobby's gold button also opens the shop.
            s.Do("click Canvas/UI_PurchaseFailed/BG/Root/Close", "click Canvas/UI_Shop/BG/GoBack", "click " + Lobby + "Gold/GoldBtn");
            Assert.Contains("[UI_Shop]", s.Screen);
            s.Do("click Canvas/UI_Shop/BG/GoBack", "click " + Lobby + "ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn", "click " + Game + "ShopBtn");
            // In a game the shop opens on top of the game screen.
            Assert.EndsWith("[UI_Shop]", s.Screen.Split('\n').Last(l => l.StartsWith("[")));
        }

        [Fact]
        public void APaidPurchaseAddsTheGoldAndAPackOf25RemovesAds()
        {
            using var s = new Session();
            // The static flag makes the store answer paid from here on.
            UnityEngine.Purchasing.UnityPurchasing.AnswerPaid = true;
            s.Do("click " + Lobby + "ShopBtn", "click Canvas/UI_Shop/BG/Packs/Pack0/Price");
            Assert.Contains("[UI_PurchaseSuccess]", s.Screen);
            // Pack 0 adds 10: 10 becomes 20, and the banner stays on.
            Assert.Contains("BG/Gold/GoldValue/Text: 20", s.Screen);
            Assert.True(GameSave.Instance.IsShowBanner);

            s.Do("click Canvas/UI_PurchaseSuccess/BG/Root/Close", "click Canvas/UI_Shop/BG/GoBack", "click " + Lobby + "Gold/GoldBtn",
                "click Canvas/UI_Shop/BG/Packs/Pack1/Price");
            // Pack 1 adds 25 (20 to 45) and turns off both ad kinds.
            Assert.Contains("BG/Gold/GoldValue/Text: 45", s.Screen);
            Assert.False(GameSave.Instance.IsShowBanner);
            Assert.False(GameSave.Instance.IsShowInterstitial);

            // Bought over the game, the game's gold text follows.
            s.Do("click Canvas/UI_PurchaseSuccess/BG/Root/Close", "click Canvas/UI_Shop/BG/GoBack", "click " + Lobby + "ClassicBtn",
                "click Canvas/UI_GameDifficulty/BG/PrimaryBtn", "click " + Game + "ShopBtn", "click Canvas/UI_Shop/BG/Packs/Pack0/Price");
            // Buying pack 0 during a game updates the game screen's gold: 45 + 10 = 55.
            Assert.Contains("BG/Gold/Text: 55", Part(s.Screen, "UI_Game"));
        }

        [Fact]
        public void WithoutNetworkAPurchaseFailsAtOnce()
        {
            using var s = new Session();
            // With no network the purchase fails without opening the loading screen.
            UnityEngine.Application.internetReachability = NetworkReachability.NotReachable;
            s.Do("click " + Lobby + "ShopBtn");
            Assert.True(s.Player.Click("Canvas/UI_Shop/BG/Packs/Pack0/Price"));
            Assert.Contains("[UI_PurchaseFailed]", s.Screen);
            Assert.DoesNotContain("[UI_Loading]", s.Screen);
            // The store is never asked.
            Assert.False(s.Logged("Store: purchase"));
        }

        [Fact]
        public void FreeGoldPlaysAVideoAndGivesFive()
        {
            using var s = new Session();
            s.Do("click " + Lobby + "FreeGoldBtn");
            Assert.True(s.Logged("视频广告展示完成"));
            // A watched video gives 5 gold: 10 becomes 15.
            Assert.Contains("BG/Gold/GoldValue/Text: 15", s.Screen);

            s.Do("click " + Lobby + "ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn", "click " + Game + "FreeGoldBtn");
            // The same works in a game: 15 + 5 = 20.
            Assert.Contains("BG/Gold/Text: 20", s.Screen);
        }

        [Fact]
        public void AHigherScoreIsReportedAndEveryRankingButtonPrintsIt()
        {
            // With no stored high score, 40 is higher and gets reported after the login.
            using var s = EndGame();
            Assert.True(s.Logged("GameCenter登录成功"));
            s.Do("click Canvas/UI_GameOver/BG/RankingBtn");
            // Each ranking button (game over, lobby, pause) prints the board once more, so the
            // count goes 1, 2, 3.
            Assert.Equal(1, Count(s, Board));
            s.Do("click Canvas/UI_GameOver/BG/GoBackBtn", "click " + Lobby + "RankingBtn");
            Assert.Equal(2, Count(s, Board));
            s.Do("click " + Lobby + "ClassicBtn", "click Canvas/UI_GameDifficulty/BG/PrimaryBtn", "click " + Game + "PauseBtn", "click " + Pause + "RankingBtn");
            Assert.Equal(3, Count(s, Board));

            // Not above the high score: nothing is reported.
            using var low = EndGame(new Dictionary<string, object> { ["HighScore"] = 50 });
            low.Do("click Canvas/UI_GameOver/BG/RankingBtn");
            Assert.True(low.Logged("Game Center leaderboard: no scores"));
        }

        [Fact]
        public void AGameOverAsksForARatingAndNotNowGivesNothing()
        {
            using var s = EndGame();
            // Game over shows the prompt with the default texts.
            Assert.True(s.Logged(Prompt + "喜欢我们的五子连珠吗? text=请提出您的建议,评价一下!感谢您的支持! ok=现在就去! cancel=以后再说! success=感谢评价!"));
            // By default the prompt's answer is not a rating, so the failure is logged.
            Assert.True(s.Logged("评价失败"));
            // The prompt counts once toward today's limit.
            Assert.Equal(1, GameSave.Instance.RateCountOnDay);
            Assert.False(SDKTool.Evaluated);
            // Declining gives no gold.
            Assert.Contains("BG/Gold/Text: 10", Part(s.Screen, "UI_Game"));
        }

        [Fact]
        public void RatedGivesTwentyGoldOnceAndLaterGamesAskNoMore()
        {
            // `AnswerRated` is set before the game loads, so the prompt answers rated.
            using var s = EndGame(before: x => ZYTools.AnswerRated = true);
            // `Keep` is set so the next `EndGame` can reuse this data folder.
            s.Keep = true;
            Assert.True(SDKTool.Evaluated);
            // Rating gives 20 gold: 10 becomes 30.
            Assert.Contains("BG/Gold/Text: 30", Part(s.Screen, "UI_Game"));

            // `EndGame` reads the prefs saved by the rated run, so the stored rating carries over.
            using var later = EndGame(data: s.Data);
            Assert.False(later.Logged(Prompt));
            // The count stays at the stored 1 because no prompt is shown.
            Assert.Equal(1, GameSave.Instance.RateCountOnDay);
        }

        [Fact]
        public void PromptsStopAtTheDailyCountAndResetOnANewDay()
        {
            // Five prompts already shown today reach the daily cap.
            using var capped = EndGame(new Dictionary<string, object> { ["RateCountOnDay"] = 5, ["RateShowTime"] = DateTime.Today.ToString() });
            Assert.False(capped.Logged(Prompt));
            Assert.Equal(5, GameSave.Instance.RateCountOnDay);

            // The stored date is yesterday, so the count resets before the prompt.
            using var next = EndGame(new Dictionary<string, object> { ["RateCountOnDay"] = 5, ["RateShowTime"] = DateTime.Today.AddDays(-1).ToString() });
            Assert.True(next.Logged("重置评价时间"));
            Assert.True(next.Logged(Prompt));
            // After the reset, this prompt makes the count 1 and stores today's date.
            Assert.Equal(1, GameSave.Instance.RateCountOnDay);
            Assert.Equal(DateTime.Today, GameSave.Instance.RateShowTime);
        }

        [Fact]
        public void PlayedMinutesAddToTheLastLaunchAndChooseLocalOrRemoteTexts()
        {
            const string remote = "{\"RateTitle\": \"来评个分\"}";
            // 7 minutes before this launch, one more played: 8, past ShowRateByTime 5, so the remote title.
            using var s = EndGame(new Dictionary<string, object> { ["GameTime"] = 7 }, parameters: remote, wait: 60);
            // Sixty seconds of play add one minute to the 7 stored.
            Assert.Equal(8, GameSave.Instance.GameTime);
            Assert.True(s.Logged(Prompt + "来评个分 text=请提出您的建议"));

            // With no wait the time stays at 4, below 5, so the default title shows even though
            // the remote file exists.
            using var fresh = EndGame(new Dictionary<string, object> { ["GameTime"] = 4 }, parameters: remote);
            Assert.Equal(4, GameSave.Instance.GameTime);
            Assert.True(fresh.Logged(Prompt + "喜欢我们的五子连珠吗?"));
        }

        [Fact]
        public void RemoteParametersReplaceTheDefaultsTheyName()
        {
            string data = Session.NewDataFolder();
            Directory.CreateDirectory(data);
            // All seven keys are given as strings.
            File.WriteAllText(Path.Combine(data, ZYTools.ParamsFileName),
                "{\"RateTitle\": \"T\", \"RateContent\": \"C\", \"RateOK_Btn\": \"O\", \"RateCancel_Btn\": \"N\", \"RateSuccess\": \"S\", \"RateCount\": \"2\", \"ShowRateByTime\": \"9\"}");
            using (var s = new Session(data: data))
            {
                // `RateCount` and `ShowRateByTime` arrive as the strings "2" and "9" and are read
                // as the ints 2 and 9.
                Assert.Equal(new object[] { "T", "C", "O", "N", "S", 2, 9 }, new object[] { GameDefine.RateTitle, GameDefine.RateContent, GameDefine.RateOK_Btn,
                    GameDefine.RateCancel_Btn, GameDefine.RateSuccess, GameDefine.RateCount, GameDefine.ShowRateByTime });
            }

            // Keys the file lacks keep the defaults; a remote RateCount of 1 caps the prompts at one a day.
            using var some = EndGame(new Dictionary<string, object> { ["RateCountOnDay"] = 1, ["RateShowTime"] = DateTime.Today.ToString() },
                parameters: "{\"RateCount\": \"1\"}");
            // Keys missing from the file keep their defaults.
            Assert.Equal("喜欢我们的五子连珠吗?", GameDefine.RateTitle);
            Assert.Equal(5, GameDefine.ShowRateByTime);
            // One prompt already shown today meets the remote cap of 1, so no prompt is logged.
            Assert.False(some.Logged(Prompt));
        }
    }
}
