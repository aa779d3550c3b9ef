/*
 * Runs the end-of-round panel. One layout shows the final score and a possible new best; the
 * others are the win layout and the lose layout. The owner supplies lobby and restart callbacks
 * through SetEvent, and each callback fires at most once before it is cleared. A new high score is
 * written to GameSave and reported to GameCenterManager before the text is refreshed. Each Show
 * method turns on exactly one of the Win, Over or Loser groups. Update moves the panel to the last
 * sibling on every frame, which keeps it drawn above the other panels.
 */
using UnityEngine;
using UnityEngine.UI;

class UI_GameOver : AUIBase
{
    private GameEvent onGoLobby, onRestart;

    Button goBackBtn, reStartBtn, rankingBtn;
    Text title, highScore, score;
    GameObject lightStar, darkStar;
    public GameObject Win;
    GameObject Loser;
    GameObject Over;
    Button Loser_xia;
    Button Win_xia;

    public void SetEvent(GameEvent goLobby, GameEvent goRestart)
    {
        onGoLobby = goLobby;
        onRestart = goRestart;
    }

    /// <summary>
    /// Clearing the callback means repeated taps do nothing until SetEvent is called again. The
    /// panel also hides itself and closes the in-game panel.
    /// </summary>
    void GoLobby()
    {
        if (onGoLobby != null)
        {
            onGoLobby();
            onGoLobby = null;
            gameObject.SetActive(false);
            UIManager.Instance.CloseUI("UI_Game");
        }
    }

    /// <summary>
    /// Unlike GoLobby, this leaves the panel visible, so any hiding is up to the restart callback.
    /// </summary>
    void GoRestart()
    {
        if (onRestart != null)
        {
            onRestart();
            onRestart = null;
        }
    }

    private void Awake()
    {
        // These child paths must exist in the panel prefab, or Find returns null and the
        // GetComponent call throws.
        highScore = transform.Find("BG/HighScore").GetComponent<Text>();
        score = transform.Find("BG/Score").GetComponent<Text>();
        lightStar = transform.Find("BG/LightStar").gameObject;
        darkStar = transform.Find("BG/DarkStar").gameObject;

        goBackBtn = transform.Find("BG/GoBackBtn").GetComponent<Button>();
        goBackBtn.onClick.AddListener(GoLobby);

        reStartBtn = transform.Find("BG/RestartBtn").GetComponent<Button>();
        reStartBtn.onClick.AddListener(GoRestart);

        rankingBtn = transform.Find("BG/RankingBtn").GetComponent<Button>();
        rankingBtn.onClick.AddListener(ShowRanking);

        Win = transform.Find("BG/Win").gameObject;
        Over = transform.Find("BG/Over").gameObject;
        Loser = transform.Find("BG/Loser").gameObject;
        Loser_xia = transform.Find("BG/Loser/Level").GetComponent<Button>();
        Loser_xia.onClick.AddListener(Loser_Level);
        Win_xia =transform.Find("BG/Win/Level").GetComponent<Button>();
        Win_xia.onClick.AddListener(Win_Level);
    }

    public void ShowHighScore()
    {
        // The high score is raised before SetScore runs. For example, a score of 120 against a
        // best of 100 stores 120, reports 120, and then shows 120 in both fields.
        if (GameSave.Instance.Score > GameSave.Instance.HighScore)
        {
            GameSave.Instance.HighScore = GameSave.Instance.Score;
            GameCenterManager.Instance.ReportScore(GameSave.Instance.HighScore, UploadScore);
        }

        SetScore();
        highScore.gameObject.SetActive(true);
        Win.SetActive(false);
        Over.SetActive(true);
        Loser.SetActive(false);
    }

    public void ShowWin()
    {
        SetScore();
        highScore.gameObject.SetActive(false);
        Win.SetActive(true);
        Over.SetActive(false);
        Loser.SetActive(false);
    }

    public void ShowLose()
    {

        SetScore();
        highScore.gameObject.SetActive(false);
        Win.SetActive(false);
        Over.SetActive(false);
        Loser.SetActive(true);
    }

    void ShowRanking()
    {
        GameCenterManager.Instance.ShowLeaderboardUI();
    }

    void SetScore()
    {
        highScore.text = "" + GameSave.Instance.HighScore;
        score.text = "" + GameSave.Instance.Score;
    }

    void UploadScore(bool flag)
    {
    }

    public void Loser_Level()
    {
    }

    public void Win_Level()
    {
    }

    private void Update()
    {
        transform.SetAsLastSibling();
    }
}
