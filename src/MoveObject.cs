/*
 * Slides two pages across the screen in a chosen direction, then plays a curve-driven settle
 * wobble. StartKeepMove sets a flag and calls MovePage, which places the incoming page and records
 * the start. Update then drives Move_ing each frame, lerping both pages over tweenTime. When a
 * slide completes, Index flips between 0 and 1, and either another slide begins while the flag
 * holds or Shaking runs for tweenEndingTime.
 */
using UnityEngine;
public class MoveObject : MonoBehaviour
{

    public delegate void VoidEvent(bool flipDirection);
    VoidEvent OnStartMove;
    static MoveObject instance;
    public static MoveObject Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        // Only the first instance to wake is kept as Instance; later ones leave it unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }
    void Update()
    {
        Move_ing();
    }
    public Transform[] page;
    bool isMove = false;
    bool isKeepMove = false;
    Vector3 direction;
    bool flipDirection = false;
    bool isShaking = false;
    float lastTime;
    float timeShaking;
    Vector3 currentPageStartPosition;
    [SerializeField]
    int index;
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
            // Wraps any integer to 0 or 1, so incrementing after each slide alternates the two
            // pages; for example -1 % 2 is -1, and Abs gives 1.
            index = Mathf.Abs(index % 2);
        }
    }
    [SerializeField]
    AnimationCurve curve = new AnimationCurve();
    public float tweenTime = 1;
    public float tweenEndingTime = 1;
    public float tweenEndingOffset = 0.3f;
    // 启动拖动
    void MovePage(Vector3 direction)
    {
        // Calls made while a slide is running are ignored, which keeps direction and the start
        // position fixed for that slide.
        if (isMove == false)
        {
            isMove = true;
            this.direction = direction;

            //计算下一张页面的位置
            page[NextPage()].localPosition = page[Index].localPosition - MoveDistance();
            currentPageStartPosition = page[Index].localPosition;
            lastTime = Time.time;
            if (OnStartMove != null)
            {
                // flipDirection is true for any direction whose x is zero or less.
                if (direction.x > 0)
                {
                    flipDirection = false;
                }
                else
                {
                    flipDirection = true;
                }
                OnStartMove(flipDirection);
            }
        }
    }
    int NextPage()
    {
        return Mathf.Abs((Index + 1) % 2);
    }
    int PreviousPage()
    {
        return Mathf.Abs((Index - 1) % 2);
    }
    Vector3 MoveDistance()
    {
        // For a direction of (1,0,0) on a 1080-pixel-wide screen this gives (1080,0,0).
        return new Vector3(direction.x * Screen.width, direction.y * Screen.height, 0);
    }
    void Move_ing()
    {
        if (isMove == true)
        {
            // With tweenTime 1 and 0.5 seconds elapsed, alpha is 0.5 and each page sits halfway
            // along its path.
            float alpha = (Time.time - lastTime) / tweenTime;

            if (alpha < 1)
            {
                page[Index].localPosition = Vector3.Lerp(currentPageStartPosition, MoveDistance(), alpha);
                page[NextPage()].localPosition = Vector3.Lerp(currentPageStartPosition - MoveDistance(), Vector3.zero, alpha);
            }
            else
            {
                isMove = false;
                Index++;
                if (isKeepMove)
                {
                    MovePage(direction);
                }
                else
                {
                    isShaking = true;
                    timeShaking = 0;
                }
            }
        }

        if (isShaking)
        {
            Shaking();
        }
    }
    void Shaking()
    {
        timeShaking += Time.deltaTime;

        // The offset runs along the slide direction, scaled by tweenEndingOffset and by the
        // curve's value at the fraction of tweenEndingTime that has elapsed.
        Vector3 offest = tweenEndingOffset* MoveDistance()* curve.Evaluate(timeShaking / tweenEndingTime);

        page[Index].localPosition =  Vector3.zero + offest;
        page[PreviousPage()].localPosition = -MoveDistance() + offest;

        if (timeShaking > tweenEndingTime)
        {
            timeShaking = 0;
            isShaking = false;
        }
    }
    public void StartKeepMove(Vector3 direction,VoidEvent Call)
    {
        if (!isKeepMove)
        {
            isShaking = false;
            isKeepMove = true;
            OnStartMove = Call;
            MovePage(direction);
        }

    }
    /// <summary>
    /// Only clears the flag, so a slide already in progress still finishes and then shakes.
    /// </summary>
    public void StopKeepMove()
    {
        isKeepMove = false;
    }
}
