/*
 * End-of-game state: on entry it hides the banner, updates saved play time, shows a rating prompt
 * or an interstitial, then opens the result UI. Checkpoint games show win or lose, and a win
 * records progress; other modes show the high score and clear the saved board. Rating prompts are
 * capped at GameDefine.RateCount per calendar day, and their text depends on total play time.
 */
using System.Collections.Generic;
using UnityEngine;


namespace StateMachines.Game
{
    class State_GameOver : AState
    {
        IState next;
        private UI_GameOver ui;
        bool win;
        private int ResultCount;


        /// <summary>
        /// isWin is only read in checkpoint mode.
        /// </summary>
        public State_GameOver(bool isWin)
        {

            win = isWin;
        }

        public override IState NextState { get { return next; } }

        internal override void InitState()
        {
            GameDefine.HideBanner();
            SaveGameTime();
            ResultCount++;
            ShowRateOrInterstitial();
            ui = UIManager.Instance.GetUI("UI_GameOver") as UI_GameOver;
            // Quit goes to GameStateMachine.GameOver and back to the lobby; restart re-enters
            // State_GameInit in the same session.
            ui.SetEvent(stateMachine.GameOver, ReStart);
            ShowInfo();
        }
        void ReStart()
        {
            Debug.Log("结束重新开始");
            next = new State_GameInit();
            stateMachine.ChangeState(this);
        }

        void ShowInfo()
        {
            if (stateMachine.model == GameModel.Checkpoint)
            {
                if (win)
                {
                    ui.ShowWin();
                    PassThrough();
                }
                else
                {
                    ui.ShowLose();
                }
            }
            else
            {
                ui.ShowHighScore();
                ClearFile();
            }
        }
        void PassThrough()
        {
            // PassValue advances only when this checkpoint is the furthest reached: PassValue 4
            // with checkpointId 4 gives 5, while replaying checkpoint 2 leaves it at 4.
            if (GameSave.Instance.PassValue == stateMachine.checkpointId)
            {
                GameSave.Instance.PassValue++;
            }
            // The stored list is copied, extended without duplicates, and assigned back through
            // the StarUnlockList property.
            List<int> starList = new List<int>();
            starList.AddRange(GameSave.Instance.StarUnlockList);
            if (!starList.Contains(stateMachine.checkpointId))
            {
                starList.Add(stateMachine.checkpointId);
            }
            GameSave.Instance.StarUnlockList = starList;
        }

        void ClearFile()
        {
            // Emptying SaveMap makes a later load in State_GameStart fall through to a fresh
            // board.
            List<int> list = new List<int>();
            GameSave.Instance.SaveMap = list;
            GameSave.Instance.SaveBall = list;
            GameSave.Instance.SaveScore = 0;
            GameSave.Instance.SaveLevel = 0;
        }


        void ShowRateOrInterstitial()
        {
            IsCanRate();
        }
        /// <summary>
        /// Prompts for a rating only if not yet rated and the rate gate allows it; otherwise an
        /// interstitial is shown.
        /// </summary>
        void IsCanRate()
        {
            if (!SDKTool.Evaluated && SDKTool.Instance.RateGate.IsCanRate())
            {
                IsRateCount();
            }
            else
            {
             
                GameDefine.ShowInterstitial();
            }
        }
        void IsRateCount()//判断弹窗次数
        {
            ResetRateCount(); //重置评价次数
            // Example: with RateCount 3 and the gate still allowing it, the first three game overs
            // of a day prompt and the fourth shows an interstitial.
            if (GameSave.Instance.RateCountOnDay < GameDefine.RateCount)
            {
                GameSave.Instance.RateCountOnDay += 1; //记录今日评价次数
                if (IsShowLocalRateContent())  //判断显示自定义评价内容还是默认评价内容   true 为自定义评价内容
                {
                    SDKTool.Rate(GameDefine.localRateTitle, GameDefine.localRateContent, GameDefine.localRateOK_Btn, GameDefine.localRateCancel_Btn, GameDefine.localRateSuccess, RateReward);//自定义评价
                }
                else
                {
                    SDKTool.Rate(GameDefine.RateTitle, GameDefine.RateContent, GameDefine.RateOK_Btn, GameDefine.RateCancel_Btn, GameDefine.RateSuccess, RateReward);
                }


            }
            else
            {
                GameDefine.ShowInterstitial();
            }
        }
        void RateReward(bool flag)
        {
            // A successful rating adds 20 gold to the save; a failure only logs.
            if (flag)
            {
                GameSave.Instance.Gold += 20;
            }
            else
            {
                Debug.Log("评价失败");
            }
        }

        void ResetRateCount()
        {
            // On the first call of a new day the day's prompt count starts again at 0.
            if (GameSave.Instance.RateShowTime < System.DateTime.Today)
            {
                Debug.Log("重置评价时间");
                GameSave.Instance.RateShowTime = System.DateTime.Today;
                GameSave.Instance.RateCountOnDay = 0;
            }
        }

        public static bool IsShowLocalRateContent()  //是否使用自定义评价内容
        {
            // Players whose total GameTime is below GameDefine.ShowRateByTime get the custom
            // rating text.
            if (GameSave.Instance.GameTime < GameDefine.ShowRateByTime)
            {
                return true;
            }
            return false;
        }
        
        
        /// <summary>
        /// Play time is counted in minutes. For example, 150 s since startup gives 2, so GameTime =
        /// LastGameTime + 2. It is recomputed from LastGameTime rather than added to GameTime, so
        /// repeated calls in one session do not double count. Updates stop once GameTime reaches
        /// GameDefine.intMax, just under int.MaxValue.
        /// </summary>
        public static void SaveGameTime()
        {
            if (GameSave.Instance.GameTime < GameDefine.intMax)
            {
                int NowTime = (int)(Time.realtimeSinceStartup / 60);
                GameSave.Instance.GameTime = GameSave.Instance.LastGameTime + NowTime;
            }
        }

        public override void ExitState()
        {
            UIManager.Instance.CloseUI("UI_GameOver");
        }

        public override void UpdateState(float deltaTime)
        {
            // Back here quits the app directly rather than returning to the lobby.
            if (AndroidSDK.Instance.ClickBack())
            {
                AndroidSDK.Instance.CAll_AppQuit();
            }
        }
    }
}
