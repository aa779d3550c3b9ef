/// <summary>
/// 回调委托：界面、状态和管理者之间传递的事件
/// </summary>
public delegate void GameEvent();
public delegate void GameEvent<T>(T value);

/// <summary>
/// 关卡选择回调：关卡id、目标积分、难度等级
/// </summary>
public delegate void CheckpointInfo<T>(T id, T score, T level);

/// <summary>
/// 难度选择回调：是否读取存档、难度等级
/// </summary>
public delegate void DifficultyInfo<T1, T2>(T1 isLoad, T2 level);

/// <summary>
/// SDK回调
/// </summary>
public delegate void SDKGameEvent();
public delegate void SDKGameEvent<T>(T value);

/// <summary>
/// Android SDK回调
/// </summary>
public delegate void AndroidSDKGameEvent();
public delegate void AndroidSDKGameEvent<T>(T value);

/// <summary>
/// 分享回调
/// </summary>
public delegate void ShareFunction();
