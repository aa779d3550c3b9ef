/*
 * In-game screen showing mode text, score, gold, tips, a prop hint and a guide animation. Its
 * buttons open the pause, shop and help screens or play a reward video. Awake binds child nodes by
 * fixed paths. The game flow then calls SetEvent and SetInfo. The restart and game-over callbacks
 * are only stored here so Pause can hand them to the pause screen, together with CloseGame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏界面：模式信息、分数、金币、提示和暂停
/// </summary>
class UI_Game : AUIBase
{
    /// <summary>
    /// Neither callback runs here; both are only forwarded to UI_Pause.
    /// </summary>
    private GameEvent onRestart;
    private GameEvent onGameOver;

    private GameModel model;
    private int difficultyLevel;

    Button pauseBtn, freeGoldBtn, shopBtn, helpBtn;
    Text modelText, scoreText, goldText, tipsText, propText;
    Transform scoreNode;
    BasicTween helpTips;

    /// <summary>
    /// 难度名称，与帮助界面的初级、中级、高级对应
    /// </summary>
    string[] levelName = { "", "初级", "中级", "高级" };

    public void SetEvent(GameEvent restart, GameEvent gameOver)
    {
        onRestart = restart;
        onGameOver = gameOver;
    }

    private void Awake()
    {
        // Each path must exist under this screen, or Find returns null and the GetComponent call
        // throws.
        modelText = transform.Find("BG/ModelText").GetComponent<Text>();
        scoreNode = transform.Find("BG/Score");
        scoreText = scoreNode.GetComponent<Text>();
        goldText = transform.Find("BG/Gold/Text").GetComponent<Text>();
        tipsText = transform.Find("BG/TipsText").GetComponent<Text>();
        propText = transform.Find("BG/PropText").GetComponent<Text>();
        helpTips = transform.Find("BG/HelpTips").GetComponent<BasicTween>();

        pauseBtn = transform.Find("BG/PauseBtn").GetComponent<Button>();
        pauseBtn.onClick.AddListener(Pause);

        freeGoldBtn = transform.Find("BG/FreeGoldBtn").GetComponent<Button>();
        freeGoldBtn.onClick.AddListener(FreeGold);

        shopBtn = transform.Find("BG/ShopBtn").GetComponent<Button>();
        shopBtn.onClick.AddListener(ShowShop);

        helpBtn = transform.Find("BG/HelpBtn").GetComponent<Button>();
        helpBtn.onClick.AddListener(ShowHelp);
    }

    private void OnEnable()
    {
        // Refreshed on every show, because gold can change while this screen is hidden.
        SetGold(GameSave.Instance.Gold);
    }

    private void Start()
    {
        // 消除得分时分数节点播放动画
        GridManager.Instance.SetScoreNode(scoreNode);
        GridManager.Instance.startShakeTiming = true;
    }

    public void SetInfo(GameModel gameModel, int checkpointId, int checkpointScore, int level)
    {
        model = gameModel;
        difficultyLevel = level;
        if (model == GameModel.Checkpoint)
        {
            // For example, checkpoint 3 with target 30 shows "第3关  目标积分:30".
            modelText.text = "第" + checkpointId + "关  目标积分:" + checkpointScore;
        }
        else
        {
            // A level outside 1 to 3 falls back to the 初级 name.
            modelText.text = "经典模式  " + (level >= 1 && level <= 3 ? levelName[level] : levelName[1]);
        }
    }

    public void SetScore(int score)
    {
        scoreText.text = score.ToString();
    }

    public void SetGold(int gold)
    {
        goldText.text = gold.ToString();
    }

    public void ShowPropText(string str)
    {
        propText.text = str;
        propText.gameObject.SetActive(true);
    }

    public void HidePropText()
    {
        propText.gameObject.SetActive(false);
    }

    public void ShowTipsText(string str)
    {
        tipsText.text = str;
        tipsText.gameObject.SetActive(true);
    }

    public void HideTipsText()
    {
        tipsText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示新手引导
    /// </summary>
    public void HelpTipsTween()
    {
        helpTips.gameObject.SetActive(true);
        helpTips.Play();
    }

    /// <summary>
    /// 关闭新手引导
    /// </summary>
    public void HelpTipsTwennClose()
    {
        helpTips.Clear();
        helpTips.gameObject.SetActive(false);
    }

    /// <summary>
    /// 小球移动时暂停按钮不可点击
    /// </summary>
    public void SetPauseNode(bool stop)
    {
        // With raycastTarget false the image ignores pointer hits, so clicks stop reaching the
        // pause button.
        pauseBtn.GetComponent<Image>().raycastTarget = stop;
    }

    /// <summary>
    /// 播放免费金币动画
    /// </summary>
    public void FreeGoldShake_Start()
    {
        freeGoldBtn.GetComponent<BasicTween>().Play();
    }

    void Pause()
    {
        UI_Pause ui = UIManager.Instance.GetUI("UI_Pause", true) as UI_Pause;
        // The pause screen gets both stored callbacks plus CloseGame, and SetInfo passes the mode
        // and difficulty.
        ui.SetEvent(onRestart, onGameOver, CloseGame);
        ui.SetInfo(model, difficultyLevel);
        PropManager.Instance.InitProp();
    }

    void CloseGame()
    {
        UIManager.Instance.CloseUI("UI_Game");
    }

    void FreeGold()
    {
        SDKTool.ShowVideo(RewardGold, VideoPass);
    }

    void RewardGold(bool flag)
    {
        if (flag)
        {
            // A watched video adds 5 gold to the save. The gold text is not refreshed in this
            // method.
            GameSave.Instance.Gold += 5;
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

    void ShowShop()
    {
        // A hard cast, so a different component type under that name throws InvalidCastException.
        // Pause uses as instead, which would leave null.
        UI_Shop ui_Shop = (UI_Shop)UIManager.Instance.GetUI("UI_Shop", true);
        ui_Shop.isGameUI = true;
        // The shop calls UpdateGold back so that purchases show in the gold text here.
        ui_Shop.SetEvent(UpdateGold);
    }

    void UpdateGold()
    {
        SetGold(GameSave.Instance.Gold);
    }

    void ShowHelp()
    {
        UI_Help helpUI = (UI_Help)UIManager.Instance.GetUI("UI_Help", true);
        helpUI.isGameUI = true;
        // Checkpoint mode uses InitClolor. Classic mode highlights the current difficulty instead.
        if (model == GameModel.Checkpoint)
        {
            helpUI.InitClolor();
        }
        else
        {
            helpUI.UpdateTextColor(difficultyLevel);
        }
    }
}
