/// <summary>
/// 动画播放方式
/// </summary>
public enum TweenType
{
    Loop,
    Once,
    PingPong
}

/// <summary>
/// 动画作用对象
/// </summary>
public enum TweenObjType
{
    Position,
    Rotation,
    Scale
}
