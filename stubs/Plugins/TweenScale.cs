// Stand-in for NGUI's TweenScale: scales the transform from `from` to `to` over `duration` seconds.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;

    float time;
    bool playing;

    public void ResetToBeginning()
    {
        time = 0f;
        transform.localScale = from;
    }

    public void PlayForward()
    {
        playing = true;
    }

    /// <summary>
    /// Unlike NGUI's TweenScale, which runs whenever it is enabled, this one does nothing after
    /// being added until PlayForward is called.
    /// </summary>
    void Update()
    {
        if (!playing)
        {
            return;
        }
        time += Time.deltaTime;
        if (time >= duration)
        {
            transform.localScale = to;
            playing = false;
            return;
        }
        transform.localScale = Vector3.Lerp(from, to, time / duration);
    }
}
