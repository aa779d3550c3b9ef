using UnityEngine;
using UnityEngine.UI;
using Share;

/// <summary>
/// Main menu; the mode callbacks fire once each and are then cleared.
/// </summary>
class UI_Lobby : AUIBase
{
    public GameEvent onClassic;
    public GameEvent onCheckpoint;
    Button classicBtn, checkpointBtn, rankingBtn, shopBtn, helpBtn,freeGoldBtn,goldBtn;
    Text goldText;
    public void SetEvent(GameEvent classic, GameEvent checkpoint)
    {
        onClassic = classic;
        onCheckpoint = checkpoint;
    }

    private void Awake()
    {
        classicBtn = transform.Find("BG/ClassicBtn").GetComponent<Button>();
        classicBtn.onClick.AddListener(Classic);

        checkpointBtn = transform.Find("BG/CheckpointBtn").GetComponent<Button>();
        checkpointBtn.onClick.AddListener(Checkpoint);

        rankingBtn = transform.Find("BG/RankingBtn").GetComponent<Button>();
        rankingBtn.onClick.AddListener(ShowRanking);

        shopBtn = transform.Find("BG/ShopBtn").GetComponent<Button>();
        shopBtn.onClick.AddListener(ShowShop);

        helpBtn = transform.Find("BG/HelpBtn").GetComponent<Button>();
        helpBtn.onClick.AddListener(ShowHelp);

        goldBtn = transform.Find("BG/Gold/GoldBtn").GetComponent<Button>();
        goldBtn.onClick.AddListener(ShowShop);

        freeGoldBtn = transform.Find("BG/FreeGoldBtn").GetComponent<Button>();
        freeGoldBtn.onClick.AddListener(FreeGold);

        goldText= transform.Find("BG/Gold/GoldValue/Text").GetComponent<Text>();
    }
    private void OnEnable()
    {
        UpdateGoldText();

    }

    void Classic()
    {
        if (onClassic != null)
        {
            onClassic();
            onClassic = null;
        }
    }

    void Checkpoint()
    {
        if (onCheckpoint != null)
        {
            onCheckpoint();
            onCheckpoint = null;
        }
    }

    void ShowRanking()
    {
        GameCenterManager.Instance.ShowLeaderboardUI();
    }

    void ShowShop()
    {
        UI_Shop ui_Shop = (UI_Shop)UIManager.Instance.GetUI("UI_Shop", true);
        ui_Shop.isGameUI = false;
        // The shop calls back to refresh the coin count once a purchase succeeds.
        ui_Shop.SetEvent(UpdateGoldText);

    }

    void ShowHelp()
    {
        UI_Help helpUI = (UI_Help)UIManager.Instance.GetUI("UI_Help", true);
        helpUI.isGameUI = false;
    }

    void FreeGold()
    {
        // A completed video grants 5 coins; a failed or skipped one grants nothing.
        SDKTool.ShowVideo(RewardGold, VideoPass);
    }

    void RewardGold(bool flag)
    {
        if (flag)
        {
            GameSave.Instance.Gold += 5;
            UpdateGoldText();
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


    void UpdateGoldText()
    {
        goldText.text = GameSave.Instance.Gold.ToString();
    }

    void Update()
    {
#if UNITY_EDITOR
        // In the editor only, the space key wipes all PlayerPrefs, including coins and saves.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            PlayerPrefs.DeleteAll();
        }
#endif
    }


}
