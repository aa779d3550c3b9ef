/*
 * Drives the AndroidSDK bridge from both sides: tests call its public methods as game code would,
 * and send messages by name through SendMessage on the AndroidSDK object as the native side would,
 * then read the player's log and the saved prefs. Each test opens a Session with using; WithParams
 * first builds a data folder holding zy_params.json and any prefs needed. Frame runs one 1/30 s
 * step before the checks that wait on one, and some tests set static fields or a private one
 * directly to reach a case without real waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>The AndroidSDK bridge, played from the native side and its callers.</summary>
    public class BridgeTests
    {
        static GameObject Sdk { get { return GameObject.Find("AndroidSDK"); } }

        /// <summary>
        /// One step of 1/30 s; a hundred of them make about 3.33 s of game time.
        /// </summary>
        static void Frame(Session s) { s.Player.Run(1f / 30); }

        /// <summary>A session whose data folder holds these remote parameters (and prefs), as the ZY SDK and an earlier run left them.</summary>
        static Session WithParams(string json, Dictionary<string, object> prefs = null)
        {
            string data = Session.NewDataFolder();
            // Null prefs become an empty dictionary, so WritePrefs runs in every case.
            Session.WritePrefs(data, prefs ?? new Dictionary<string, object>());
            File.WriteAllText(Path.Combine(data, "zy_params.json"), json);
            return new Session(data: data);
        }

        static JsonElement Pref(Session s, string key)
        {
            // Parses the prefs saved so far on each call; JsonElement.GetProperty throws
            // KeyNotFoundException when the key is absent, which fails the test.
            return JsonDocument.Parse(s.SavedPrefs()).RootElement.GetProperty(key);
        }

        /// <summary>
        /// Counts logged RateWithTip calls, one per rating prompt shown.
        /// </summary>
        static int Dialogs(Session s) { return s.Player.Log.Count(l => l.StartsWith("ZYTools.RateWithTip")); }

        [Fact]
        public void StartInitialisesZYToolsLogsInAndTakesTheRemoteParameters()
        {
            using var s = WithParams("{\"RateTitleEN\": \"Enjoying it?\"}");
            Assert.True(s.Logged("ZYTools.Init key= platform=android"));
            Assert.True(s.Logged("在线参数：{\"RateTitleEN\""));
            Assert.True(s.Logged("Umeng analytics started"));
            Assert.True(s.Logged("Android currentActivity.Login()"));
            // The language is set before Rate because the prompt's wording follows it: English
            // here gives RateTitleEN's text and a default body.
            Application.systemLanguage = SystemLanguage.English;
            AndroidSDK.Instance.Rate(null, true);
            Assert.True(s.Logged("ZYTools.RateWithTip title=Enjoying it? text=Please give us a review."));
        }

        [Fact]
        public void PayInAllThreeFormsReachesTheActivityAndTheUnpaidAnswerComesBack()
        {
            using var s = new Session();
            var answers = new List<string>();
            // Each callback tags its answer with the overload's argument count, so the final list
            // shows both the order of answers and which call each came from.
            AndroidSDK.Instance.Call_Pay("6", "gold10", "p1", "Google", a => answers.Add("4:" + a));
            Frame(s);
            AndroidSDK.Instance.Call_Pay("12", "gold25", "p2", a => answers.Add("3:" + a));
            Frame(s);
            AndroidSDK.Instance.Call_Pay("25", "gold60", a => answers.Add("2:" + a));
            Frame(s);
            Assert.True(s.Logged("Android currentActivity.Pay(6, gold10, p1, Google)"));
            Assert.True(s.Logged("Android currentActivity.Pay(12, gold25, p2)"));
            Assert.True(s.Logged("Android currentActivity.Pay(25, gold60)"));
            Assert.Equal(new[] { "4:1", "3:1", "2:1" }, answers);
        }

        [Fact]
        public void ToastEventsAndVideoSetupReachTheActivity()
        {
            using var s = WithParams("{\"Video\": \"1\"}");
            AndroidSDK.Instance.ShowToast("hello");
#pragma warning disable CS0618
            // CS0618 is the obsolete-member warning, silenced for this call only.
            AndroidSDK.Instance.GA_Event("level", new Dictionary<string, string> { ["id"] = "3", ["mode"] = "classic" });
#pragma warning restore CS0618
            Assert.True(s.Logged("Android currentActivity.ShowToast(hello)"));
            Assert.True(s.Logged("Android currentActivity.GA_Event(level, {id=3, mode=classic})"));

            // Video setup is asked for until the native side reports it ready.
            Sdk.SendMessage("Call_InitVideoAd", null);
            // Once ready has been reported, the next ask must not reach the activity, so exactly
            // one InitVideoAd is logged.
            Sdk.SendMessage("VideoInitSucc", "1");
            Sdk.SendMessage("Call_InitVideoAd", null);
            Assert.Equal(1, s.Player.Log.Count(l => l == "Android currentActivity.InitVideoAd()"));
        }

        [Fact]
        public void AdCallbacksHandOneResultOnce()
        {
            using var s = new Session();
            var got = new List<string>();
            AndroidSDK.Instance.CAll_ShowInterstitialAd(b => got.Add("ad " + b));
            // Time is stopped as an ad would stop it; the click answer must set timeScale back to
            // 1.
            Time.timeScale = 0;
            Sdk.SendMessage("OnInterstitialAdClick", "1");
            // A second answer to the same show is dropped: got gains only one entry.
            Sdk.SendMessage("OnInterstitialAdClick", "1");
            Assert.Equal(1, Time.timeScale);
            AndroidSDK.Instance.CAll_ShowInterstitialAd(b => got.Add("ad " + b));
            Sdk.SendMessage("OnInterstitialAdClick", "0");
            AndroidSDK.Instance.CAll_ShowVideoAd(b => got.Add("video " + b));
            Sdk.SendMessage("OnVideoAdCallBack", "1");
            Sdk.SendMessage("OnVideoAdCallBack", "1");
            AndroidSDK.Instance.CAll_ShowVideoAd(b => got.Add("video " + b));
            // A non-numeric answer such as "closed" is expected to count as failure, like "0".
            Sdk.SendMessage("OnVideoAdCallBack", "closed");
            Assert.Equal(new[] { "ad True", "ad False", "video True", "video False" }, got);
        }

        [Fact]
        public void RateAsksOnlyAfterTheIntervalAndUpToRateNumberTimesARun()
        {
            // A first start just now: not due, but a rating asked for by the player always opens.
            using (var fresh = new Session())
            {
                Application.systemLanguage = SystemLanguage.English;
                AndroidSDK.Instance.Rate(null, false);
                Assert.Equal(0, Dialogs(fresh));
                // A refused automatic prompt logs this line and shows nothing.
                Assert.True(fresh.Logged("评价不能展示"));
                AndroidSDK.Instance.Rate(null, true);
                Assert.True(fresh.Logged("ZYTools.RateWithTip title=RATE US！"));
            }

            // First started 1 h 25 min ago, with an interval of 80 minutes and two prompts a run.
            var prefs = new Dictionary<string, object> { ["FirstStartTime"] = DateTime.Now.AddMinutes(-85).ToString() };
            // 85 minutes passes the 80-minute interval, so the prompt is due; RateNumber 2 lets
            // only two of the three requests below open a dialog.
            using var s = WithParams("{\"TimeInterval\": \"80\", \"RateNumber\": \"2\"}", prefs);
            Application.systemLanguage = SystemLanguage.ChineseSimplified;
            for (int i = 0; i < 3; i++) AndroidSDK.Instance.Rate(null, false);
            Assert.Equal(2, Dialogs(s));
            Assert.True(s.Logged("ZYTools.RateWithTip title=玩的开心吗？ text=给我们一个评价吧"));
        }

        [Fact]
        public void RatingIsKeptHandsTrueToAWaitingCallerAndIsNeverAskedAgain()
        {
            // A day back is expected to be due even with default parameters, since the test counts
            // one dialog.
            var prefs = new Dictionary<string, object> { ["FirstStartTime"] = DateTime.Now.AddDays(-1).ToString() };
            using var s = WithParams("{}", prefs);
            // Set before each prompt, so the prompt is answered as rated.
            ZYTools.AnswerRated = true;
            var got = new List<bool>();
            AndroidSDK.Instance.Rate(got.Add, false);
            Frame(s);
            Assert.Equal(new[] { true }, got);
            // The flag is saved as the string "True", not as a number.
            Assert.Equal("True", Pref(s, "IsRated").GetString());
            AndroidSDK.Instance.Rate(got.Add, false);
            Assert.Equal(1, Dialogs(s));

            // Rated from a prompt that no caller waits on: stored all the same.
            using var unasked = WithParams("{}");
            ZYTools.AnswerRated = true;
            AndroidSDK.Instance.Rate(null, true);
            Frame(unasked);
            Assert.Equal("True", Pref(unasked, "IsRated").GetString());
        }

        [Fact]
        public void RunTimeAddsTheWholeMinutesOfEachSessionAcrossRuns()
        {
            using var s = WithParams("{}", new Dictionary<string, object> { ["RunTime"] = 100 });
            // The session began 90 minutes ago (the clock can't be run on; its start is set back).
            typeof(AndroidSDK).GetField("start", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(AndroidSDK.Instance, DateTime.Now.AddMinutes(-90));
            Sdk.SendMessage("OnApplicationPause", true);
            // 100 saved plus 90 whole minutes gives 190, saved at the pause with no frame run.
            Assert.Equal(190, Pref(s, "RunTime").GetInt32());
            // Back from the background: that time is not counted; quitting adds this short session's 0 minutes.
            Sdk.SendMessage("OnApplicationPause", false);
            AndroidSDK.Instance.CAll_AppQuit();
            Frame(s);
            Assert.True(s.Player.HasQuit);
            Assert.True(s.Logged("Android currentActivity.AppQuit()"));
            Assert.Equal(190, Pref(s, "RunTime").GetInt32());
        }

        [Fact]
        public void GiftCountdownTicksBySecondsStopsAtZeroAndSurvivesAPause()
        {
            string data;
            using (var s = WithParams("{}", new Dictionary<string, object> { ["timing"] = 125, ["if_timing"] = 1 }))
            {
                // Keep holds the data folder past disposal, so the next session reopens the saved
                // countdown.
                s.Keep = true;
                data = s.Data;
                Assert.Equal("02:05", AndroidSDK.Instance.ShowTime());
                for (int i = 0; i < 100; i++)
                {
                    Frame(s);
                    // Called once per frame as game code would: 100 frames are about 3.33 s, and
                    // 125 s becomes 122 s, "02:02", so only whole seconds are taken off.
                    AndroidSDK.Instance.Update_ThreeMinutes();
                }
                Assert.Equal("02:02", AndroidSDK.Instance.ShowTime());
                // The pause saves the countdown; the next session must read 02:02 and a running
                // timer back.
                Sdk.SendMessage("OnApplicationPause", true);
            }
            using (var again = new Session(data: data))
            {
                Assert.Equal("02:02", AndroidSDK.Instance.ShowTime());
                Assert.True(AndroidSDK.Instance.if_timing);
            }

            using var last = WithParams("{}", new Dictionary<string, object> { ["timing"] = 1, ["if_timing"] = 1 });
            for (int i = 0; i < 100; i++)
            {
                Frame(last);
                AndroidSDK.Instance.Update_ThreeMinutes();
            }
            // From 1 s the countdown stops at 00:00 rather than going negative, and if_timing
            // turns false.
            Assert.Equal("00:00", AndroidSDK.Instance.ShowTime());
            Assert.False(AndroidSDK.Instance.if_timing);
        }

        [Fact]
        public void BannerHoursAndInterstitialSessionsFollowTheRemoteParameters()
        {
            int h = DateTime.Now.Hour;
            // Two hour ranges joined by '|': at hour 14 the text is "15-15|14-14", and the second
            // range matches.
            using var s = WithParams("{\"TimeRange\": \"" + (h + 1) + "-" + (h + 1) + "|" + h + "-" + h + "\", \"InterstitialNumber\": \"2\"}");
            Assert.True(AndroidSDK.Instance.JudgeTimeRange());
            AndroidSDK.TIME_RANGE = (h + 1) + "-" + (h + 2);
            Assert.False(AndroidSDK.Instance.JudgeTimeRange());
            // Text that does not parse as a range gives false rather than an error.
            AndroidSDK.TIME_RANGE = "8 to 12";
            Assert.False(AndroidSDK.Instance.JudgeTimeRange());

            // Every third game, from the first.
            Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(n => { AndroidSDK.TheGameSession = n; return AndroidSDK.Instance.InterstitialIfShow(); }));
            // With InterstitialNumber 2, sessions 0 and 3 show; "0" is expected to show every time
            // and a non-numeric value never.
            AndroidSDK.InterstitialNumber = "0";
            Assert.True(AndroidSDK.Instance.InterstitialIfShow());
            AndroidSDK.InterstitialNumber = "never";
            Assert.False(AndroidSDK.Instance.InterstitialIfShow());
        }
    }
}
