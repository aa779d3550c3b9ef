using UnityEngine;
using UnityEngine.SocialPlatforms;
using ProgressStruct;
#if UNITY_IPHONE
using UnityEngine.SocialPlatforms.GameCenter;
#endif
// GameCenter多人游戏管理类
// 支持用户验证、成绩统计、用户获奖管理等
public class GameCenterManager
{
    #region Instance
    private static GameCenterManager _instance;

    private GameCenterSign signCallBack;
    private UploadLeaderboard uploadScoreCallback;
    private UploadAchievement upLoadEventCallBack;
    private bool GameCenterState;
    private string userInfo;
    private GameCenterSign InitCallback;
    private string LeaderboardId = "BestScore_WZLZ";

    private GameCenterManager() { }

    public static GameCenterManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameCenterManager();
                _instance.Init();
            }
            return _instance;
        }
    }
    #endregion

    private void Init()
    {
        Social.localUser.Authenticate(HandleAuthenticated);
    }

    public void SetGameCenterInitCallBack(GameCenterSign cb)
    {
        //回调
        InitCallback = cb;
        if (GameCenterState)
        {
            cb(GameCenterState);
            InitCallback = null;
        }
    }

    #region 用户验证
    // 处理用户验证响应
    void HandleAuthenticated(bool success)
    {
        GameCenterState = success;
        Debug.Log("*** HandleAuthenticated: success = " + success);
        if (success)
        {
            userInfo = "Username: " + Social.localUser.userName +
                "\nUser ID: " + Social.localUser.id +
                "\nIsUnderage: " + Social.localUser.underage;
            Debug.Log("gamecenter初始化成功");
            Debug.Log(userInfo);
            if (InitCallback != null)
            {
                InitCallback(true);
                InitCallback = null;
            }

            obj = Social.CreateLeaderboard();
            obj.id = LeaderboardId;
            obj.LoadScores(HandLoadleLeaderboard);
        }
        else
        {
            if (InitCallback != null)
            {
                InitCallback(false);
            }
            Debug.Log("gamecenter初始化失败");
        }
    }

    long localScore;
    long maxScore;
    int rank;
    ILeaderboard obj;
    /// <summary>
    /// 当前玩家成绩
    /// </summary>
    public long LocalScore
    {
        get { return localScore; }
        set
        {
            if (localScore != value)
            {
                localScore = value;
                GameSave.Instance.HighScore = (int)localScore;
            }
        }
    }
    /// <summary>
    /// 排行榜最高分
    /// </summary>
    public long MaxScore { get { return maxScore; } }

    public int Rank { get { return rank; } }

    public void HandLoadleLeaderboard(bool isbool)
    {
        if (isbool)
        {
            rank = obj.localUserScore.rank;
            LocalScore = obj.localUserScore.value;
            maxScore = obj.scores.Length > 0 ? obj.scores[0].value : 0;
        }
    }

    /// <summary>
    /// 发起查看成就UI
    /// </summary>
    public void ShowAchievementsUI()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// 发起排行榜UI
    /// </summary>
    public void ShowLeaderboardUI()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }
    #endregion

    #region 用户成绩
    /// <summary>
    /// 上传分数
    /// </summary>
    public void ReportScore(int Score, UploadLeaderboard UploadCallback)
    {
        uploadScoreCallback = UploadCallback;
        if (!Social.localUser.authenticated)
        {
            uploadScoreCallback(false);
        }
        else
        {
            Social.ReportScore(Score, LeaderboardId, HandleScoreReported);
        }
    }
    // 处理分数提交响应
    void HandleScoreReported(bool success)
    {
        Debug.Log("*** HandleScoreReported: success = " + success);
        if (success)
        {
            uploadScoreCallback(true);
            obj = Social.CreateLeaderboard();
            obj.id = LeaderboardId;
            obj.LoadScores(HandLoadleLeaderboard);
        }
        else
        {
            uploadScoreCallback(false);
        }
    }
    #endregion

    #region 用户获奖
    /// <summary>
    /// 发起用户获奖事件
    /// </summary>
    public void ReportProgress(int number, string id)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportProgress(id, number, HandleProgressReported);
        }
    }
    // 处理获奖事件响应
    void HandleProgressReported(bool success)
    {
        Debug.Log("*** HandleProgressReported: success = " + success);
        if (upLoadEventCallBack == null)
        {
            return;
        }
        if (success)
        {
            upLoadEventCallBack(true);
        }
        else
        {
            upLoadEventCallBack(false);
        }
    }
    #endregion

    void HandleFriendsLoaded(bool success)
    {
        Debug.Log("*** HandleFriendsLoaded: success = " + success);
        foreach (IUserProfile friend in Social.localUser.friends)
        {
            Debug.Log("* friend = " + friend.ToString());
        }
    }

    void HandleAchievementsLoaded(IAchievement[] achievements)
    {
        Debug.Log("* HandleAchievementsLoaded");
        foreach (IAchievement achievement in achievements)
        {
            Debug.Log("* achievement = " + achievement.ToString());
        }
    }

    void HandleAchievementDescriptionsLoaded(IAchievementDescription[] achievementDescriptions)
    {
        Debug.Log("*** HandleAchievementDescriptionsLoaded");
        foreach (IAchievementDescription achievementDescription in achievementDescriptions)
        {
            Debug.Log("* achievementDescription = " + achievementDescription.ToString());
        }
    }
}
