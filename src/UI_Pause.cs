/*
 * Runs the pause panel. The game wires restart, lobby and close callbacks through SetEvent, and
 * each of them fires once before it is cleared. SetInfo records the game mode and difficulty and
 * labels the save button to match. Opening the panel hides the banner, shows an interstitial and
 * displays the stored high score. Continue, or a completed reward video worth 5 coins, restores
 * the banner and hides the panel. Restart and GoLobby also close an open help panel before hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using Share;

class UI_Pause : AUIBase
{
    private GameEvent onRestart;
    private GameEvent onGoLobby;
    private GameEvent onCloseGame;

    private GameModel model;
    private int difficultyLevel;

    Button continueBtn, restartBtn, saveBtn,goldBtn, rankingBtn, starRate;
    Text saveBtnText,score;
 

    public void SetEvent(GameEvent restart, GameEvent goLobby,GameEvent closeUI)
    {
        onRestart = restart;
        onGoLobby = goLobby;
        onCloseGame = closeUI;
    }

    /// <summary>
    /// saveBtnText is assigned in Awake, so this must run after the panel has woken, for example
    /// after UIManager.GetUI returns it.
    /// </summary>
    public void SetInfo(GameModel gameModel, int level)
    {
        model = gameModel;
        difficultyLevel = level;
        ShowBtnTextByModel();
    }


    void Restart()
    {
        if (onRestart != null)
        {
            onRestart();
            onRestart = null;
            IsOpenHelp();
            gameObject.SetActive(false);
        }
    }
    void GoLobby()
    {
        if (onGoLobby != null)
        {
            onGoLobby();
            onGoLobby = null;
            IsOpenHelp();
            gameObject.SetActive(false);
          
        }
    }

    void CloseGame()
    {
        if (onCloseGame != null)
        {
            onCloseGame();
            onCloseGame = null;
        }
    }

    private void Awake()
    {
        continueBtn = transform.Find("BG/ContinueBtn").GetComponent<Button>();
        continueBtn.onClick.AddListener(Continue);

        restartBtn = transform.Find("BG/RestartBtn").GetComponent<Button>();
        restartBtn.onClick.AddListener(Restart);
      
        saveBtn = transform.Find("BG/SaveBtn").GetComponent<Button>();
        saveBtn.onClick.AddListener(Save);
        

        goldBtn = transform.Find("BG/GoldBtn").GetComponent<Button>();
        goldBtn.onClick.AddListener(FreeGold);

        rankingBtn = transform.Find("BG/RankingBtn").GetComponent<Button>();
        rankingBtn.onClick.AddListener(ShowRanking);

        starRate = transform.Find("BG/RateBtn").GetComponent<Button>();
        starRate.onClick.AddListener(StarRate);
        
       
        saveBtnText = saveBtn.transform.Find("Text").GetComponent<Text>();

        score = transform.Find("BG/Score").GetComponent<Text>();
    }

    private void OnEnable()
    {

        GameDefine.HideBanner();
        GameDefine.ShowInterstitial();
        // Shows the stored high score, not the score of the round in progress.
        score.text = GameSave.Instance.HighScore.ToString();
    }


    void Continue()
    {
        GameDefine.ShowBanner();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only Classic mode writes the grid, and it does so before leaving. Checkpoint mode exits
    /// without saving, which matches its "退出" label. After that, GoLobby runs and then the close
    /// callback.
    /// </summary>
    void Save()
    {
        if (model == GameModel.Classic)
        {
            GridManager.Instance.Save(difficultyLevel);
        }

        GoLobby();

        CloseGame();
    }

    void ShowRanking()
    {
        GameCenterManager.Instance.ShowLeaderboardUI();
    }

    void StarRate()
    {
        Debug.Log("星星评价");
        Share.FKSDK.Instance.OpenComments("YOUR_APP_ID");
    }

    void FreeGold()
    {
        SDKTool.ShowVideo(RewardGold, VideoPass);
    }

    /// <summary>
    /// On success the player gets 5 coins and play resumes through Continue. A failed video leaves
    /// the panel open.
    /// </summary>
    void RewardGold(bool flag)
    {
        if (flag)
        {
            GameSave.Instance.Gold += 5;
            Continue();
 
        }
        else
        {
            Debug.Log("视频播放失败");

        }
    }

    void VideoPass()
    {
        Debug.Log("视频跳过");
    }

    void ShowBtnTextByModel()
    {
        switch (model)
        {
            case GameModel.Checkpoint:
                saveBtnText.text = "退出";
                break;
            case GameModel.Classic:
                saveBtnText.text = "存档退出";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Uses IsOpend so that a help panel that was never loaded is not touched.
    /// </summary>
    void IsOpenHelp()
    {
        if (UIManager.Instance.IsOpend("UI_Help"))
        {
            UIManager.Instance.CloseUI("UI_Help");
        }
    }


}
