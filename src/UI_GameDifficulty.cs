/*
 * Classic-mode difficulty screen. Its three buttons map to levels 1, 2 and 3 and pass the level to
 * a one-shot DifficultyInfo callback. When SaveMap is not empty, the callback goes to UI_LoadTips,
 * which chooses whether to load. Otherwise the game starts new, with isLoad false.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 经典模式难度选择界面
/// </summary>
class UI_GameDifficulty : AUIBase
{
    private DifficultyInfo<bool, int> onGameStart;
    public GameEvent onGoBack;

    Button primaryBtn, intermediateBtn, seniorBtn, goBackBtn;

    public void SetEvent(DifficultyInfo<bool, int> gameStart)
    {
        onGameStart = gameStart;
    }

    private void Awake()
    {
        primaryBtn = transform.Find("BG/PrimaryBtn").GetComponent<Button>();
        primaryBtn.onClick.AddListener(Primary);

        intermediateBtn = transform.Find("BG/IntermediateBtn").GetComponent<Button>();
        intermediateBtn.onClick.AddListener(Intermediate);

        seniorBtn = transform.Find("BG/SeniorBtn").GetComponent<Button>();
        seniorBtn.onClick.AddListener(Senior);

        goBackBtn = transform.Find("BG/GoBack").GetComponent<Button>();
        goBackBtn.onClick.AddListener(GoBack);
    }

    void Primary()
    {
        StartGame(1);
    }

    void Intermediate()
    {
        StartGame(2);
    }

    void Senior()
    {
        StartGame(3);
    }

    /// <summary>
    /// 有存档时先询问继续还是新游戏
    /// </summary>
    void StartGame(int level)
    {
        if (onGameStart != null)
        {
            // A non-empty SaveMap means a saved board exists. UI_LoadTips then gets the callback
            // and the level, and picks the isLoad value itself.
            if (GameSave.Instance.SaveMap.Count != 0)
            {
                UI_LoadTips ui = UIManager.Instance.GetUI("UI_LoadTips", true) as UI_LoadTips;
                ui.SetInfo(onGameStart, level);
            }
            else
            {
                onGameStart(false, level);
            }
            // Cleared in both branches, so further clicks do nothing until SetEvent runs again.
            onGameStart = null;
        }
    }

    void GoBack()
    {
        if (onGoBack != null)
        {
            onGoBack();
            // Cleared after use, so the back button works once per assignment.
            onGoBack = null;
        }
    }
}
