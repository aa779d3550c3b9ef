using UnityEngine;

/// <summary>
/// 方向
/// </summary>
public enum Direction { left = 0, right, up, down, center };

/// <summary>
/// Holds routing state only; its public fields are set elsewhere and are not checked for range or
/// consistency.
/// </summary>
public class RoutingObject : MonoBehaviour
{
    /// <summary>
    /// 当前位置的坐标
    /// </summary>
    public int x;
    /// <summary>
    /// 当前位置的坐标
    /// </summary>
    public int y;

    /// <summary>
    /// 目标位置距离
    /// </summary>
    public int targetDistance;
    /// <summary>
    /// 目标当前距离
    /// </summary>
    public int moveDistance;
    /// <summary>
    /// 当前路径总长度
    /// </summary>
    public int moveSum;

    /// <summary>
    /// 是否可以移动
    /// </summary> 
    public bool isCanMove;
    /// <summary>
    /// 当前的运动方向
    /// </summary>
    public Direction direction;
}
