/*
 * Moves this object's position, rotation or scale from `from` to `to` along an AnimationCurve.
 * Update adds deltaTime to frame while isStart is set, and Frame turns that elapsed time into a
 * curve input between 0 and 1 for the chosen tween type. Awake records the starting transform
 * values, and both Play and Clear put the scale back to the recorded start.
 */
using UnityEngine;
using System;

public class BasicTween : MonoBehaviour
{

    /// <summary>
    /// Loop wraps every timeLength seconds, and Once stops at 1. PingPong runs forward on even
    /// cycles and backward on odd ones: with timeLength 2 and frame 3, it is in cycle 1 and gives
    /// (2 - 1) / 2 = 0.5.
    /// </summary>
    private float Frame
    {
        get
        {
            switch (tweenType)
            {
                case TweenType.Loop:
                    return (frame % timeLength / timeLength);
                case TweenType.Once:
                    return Mathf.Min(1, frame / timeLength);
                case TweenType.PingPong:
                    if ((int)(frame / timeLength) % 2 == 0)
                        return (frame % timeLength / timeLength);
                    else
                        return ((timeLength - frame % timeLength) / timeLength);
            }
            return 0;
        }
    }

    private void Awake()
    {
        startPos = transform.position;
        startRatate = transform.eulerAngles;
        startScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            frame += Time.deltaTime;
            switch (objType)
            {
                case TweenObjType.Position:
                    transform.position = Vector3.Lerp(from, to, curve.Evaluate(Frame));
                    break;
                case TweenObjType.Rotation:
                    transform.eulerAngles = Vector3.Lerp(from, to, curve.Evaluate(Frame));
                    break;
                case TweenObjType.Scale:
                    transform.localScale = Vector3.Lerp(from, to, curve.Evaluate(Frame));
                    break;
            }
            // Only a Once tween with OnFinshed set stops here. Without a handler, isStart stays
            // true and the tween is re-evaluated at 1 every frame.
            if (Frame >= 1)
                if (tweenType == TweenType.Once)
                    if (OnFinshed != null)
                    {
                        isStart = false;
                        Action finished = OnFinshed;
                        // Cleared before the call, so a handler may start a new tween and set a
                        // new OnFinshed.
                        Clear();
                        OnFinshed = null;
                        finished();
                    }
        }
    }

    /// <summary>
    /// from and to are applied to whichever property objType selects, so they act as scale only
    /// when objType is Scale.
    /// </summary>
    public void ChangeScale(Vector3 from_, Vector3 to_) 
    {
        from = from_;
        to = to_;
        Play();
    }

    /// <summary>
    /// frame is not reset here, so a tween that is played again without Clear continues from its
    /// earlier elapsed time.
    /// </summary>
    internal void Play()
    {
        transform.localScale = startScale;
        isStart = true;
    }

    internal void Clear()
    {
        frame = 0;
        isStart = false;
        transform.localScale = startScale;
    }

    public TweenType tweenType;
    public TweenObjType objType;
    public Vector3 from;
    public Vector3 to;
    [HideInInspector]
    public UnityEngine.Vector3 startPos;
    [HideInInspector]
    public UnityEngine.Vector3 startRatate;
    [HideInInspector]
    public UnityEngine.Vector3 startScale;
    public AnimationCurve curve;
    public Action OnFinshed;
    public float timeLength;
    [SerializeField]
    private bool isStart = false;
    private float frame;
}
