/// <summary>
/// Only Checkpoint always forces path checks in Grid; in the other modes that depends on difficulty
/// level.
/// </summary>
public enum GameModel
{
    /// <summary>
    /// 休闲模式
    /// </summary>
    Relax,
    /// <summary>
    /// 经典模式（即休闲模式）
    /// </summary>
    Classic = Relax,
    /// <summary>
    /// 挑战模式
    /// </summary>
    Challenge,
    /// <summary>
    /// 关卡模式
    /// </summary>
    Checkpoint
}

/// <summary>
/// Global settings. The Rate* fields are mutable so remote parameters can replace them.
/// </summary>
public class GameDefine 
{
    /// <summary>
    /// Static and writable, unlike the fixed constants below, so it can be changed at run time.
    /// </summary>
    public static int obstacleTypeCount = 3;
    public static int removeBallCount = 5;
    /// <summary>
    /// Read by Grid to decide whether a move needs a free path.
    /// </summary>
    public static GameModel model = GameModel.Relax;
    /// <summary>
    /// Both counters can be overwritten by ApplicationMain.GetData.
    /// </summary>
    public static int RateCount = 5;
    public static int ShowRateByTime = 5;

    public static string RateTitle = "喜欢我们的五子连珠吗?";
    public static string RateContent = "请提出您的建议,评价一下!感谢您的支持!";
    public static string RateOK_Btn = "现在就去!";
    public static string RateCancel_Btn = "以后再说!";
    public static string RateSuccess = "感谢评价!";

    /// <summary>
    /// Copies of the default prompt texts; GetData never overwrites these, unlike the Rate* fields
    /// above.
    /// </summary>
    public static string localRateTitle = "喜欢我们的五子连珠吗?";
    public static string localRateContent = "请提出您的建议,评价一下!感谢您的支持!";
    public static string localRateOK_Btn = "现在就去!";
    public static string localRateCancel_Btn = "以后再说!";
    public static string localRateSuccess = "感谢评价!";

    /// <summary>
    /// 地图的行数
    /// </summary>
    public const int mapRowCount = 9;
    /// <summary>
    /// 地图的列数
    /// </summary>
    public const int mapColumnCount = 9;
    /// <summary>
    /// 障碍物数量
    /// </summary>
    public const int obstacleCount = 3;
    /// <summary>
    /// 游戏失败格子数量
    /// </summary>
    public const int gameOverGridCount = 3;
    /// <summary>
    /// 小球默认大小
    /// </summary>
    public const float ballSize = 1.5f;
    /// <summary>
    /// 关卡页面关卡数量
    /// </summary>
    public const int checkpointCountByPage = 15;
    /// <summary>
    /// 一个球道具的消耗数量
    /// </summary>
    public const int removeBallGold = 2;
    /// <summary>
    /// 球解锁需要达到的分数
    /// </summary>
    public const int ballUnlockScore = 10;
    /// <summary>
    /// 一个球类型道具的消耗数量
    /// </summary>
    public const int removeBallTypeGold = 4;
    /// <summary>
    /// 球类型道具解锁需要达到的分数
    /// </summary>
    public const int ballTypeUnlockScore = 50;
    /// <summary>
    /// 换球道具消耗数量
    /// </summary>
    public const int changeBallGold = 2;
    /// <summary>
    /// 换球道具解锁需要达到的分数
    /// </summary>
    public const int changeUnlockScore = 25;
    /// <summary>
    /// int最大值
    /// </summary>
    public const int intMax = 2147400000;

    public static void ShowInterstitial()
    {
    }

    public static void ShowBanner()
    {
    }

    public static void HideBanner()
    {
    }
}
