using UnityEngine;

/// <summary>
/// 所有界面的父类
/// </summary>
public abstract class AUIBase : MonoBehaviour
{
    /// <summary>
    /// 关闭界面
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
