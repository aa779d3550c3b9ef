using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡选择界面
/// </summary>
class UI_GameCheckpoint : AUIBase
{
    private CheckpointInfo<int> onGoStart;
    public GameEvent onGoBack;

    public void SetEvent(CheckpointInfo<int> goStart)
    {
        onGoStart = goStart;
    }

    /// <summary>
    /// 开始关卡：关卡id、目标积分、难度等级
    /// </summary>
    public void GoStart(int id, int score, int level)
    {
        if (onGoStart != null)
        {
            onGoStart(id, score, level);
            onGoStart = null;
        }
    }
}
