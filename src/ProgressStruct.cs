namespace ProgressStruct
{
    /// <summary>
    /// GameCenter登录回调
    /// </summary>
    public delegate void GameCenterSign(bool success);
    /// <summary>
    /// 上传排行榜分数回调
    /// </summary>
    public delegate void UploadLeaderboard(bool success);
    /// <summary>
    /// 上传成就回调
    /// </summary>
    public delegate void UploadAchievement(bool success);
}
