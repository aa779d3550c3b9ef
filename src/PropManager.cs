/*
 * Drives the three prop buttons: remove one ball, remove all balls of one type, and swap two
 * balls. A click first stops the unlock animations and hides tips, then toggles that prop. If the
 * prop is idle, it resets all props and any selected ball, then checks the free flag or the gold
 * balance; when allowed, it enters the prop's mode with an enlarged button, a hint text and, for
 * the two removal props, highlighted balls. If the prop is already active, the click just resets
 * everything. Other code reads the active mode through the Get* methods, and
 * GridManager.JudgePropUnlock calls PropIsUnlock and the *Tween methods after an unlock.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具管理者
/// </summary>
class PropManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance is null before this component wakes.
    /// </summary>
    private static PropManager instance;
    private GameEvent hideText;              //隐藏文本
    private GameEvent<string> showText;      //显示文本
    private Button ballprop;                 //道具按钮
    private Button ballTypeProp;             //道具按钮
    private Button changeProp;               //道具按钮

    /// <summary>
    /// At most one of these flags is true at a time, because entering any mode first runs InitProp,
    /// which clears all three.
    /// </summary>
    private bool isBallProp = false;         //道具是否使用
    private bool isBallTypeProp = false;     //道具是否使用
    private bool isChangeProp = false;       //道具是否使用

    private PropManager() { }

    public static PropManager Instance { get { return instance; } }

    /// <summary>
    /// 设置默认方法
    /// </summary>
    /// <param name="show"></param>
    /// <param name="hide"></param>
    public void SetText(GameEvent<string> show, GameEvent hide)
    {
        this.showText = show;
        this.hideText = hide;
    }
    /// <summary>
    /// 显示文本【改变】
    /// </summary>
    private void ShowText(string str)
    {
        if (showText != null)
        {
            showText(str);
        }
    }
    /// <summary>
    /// 隐藏文本【改变】
    /// </summary>
    private void HideText()
    {
        if (hideText != null)
        {
            hideText();
        }
    }

    private void Awake()
    {
        instance = this;
        this.ballprop = transform.Find("BallProp").GetComponent<Button>();
        // Each button is found by its child name and wired to its click handler once.
        this.ballprop.onClick.AddListener(RemoveOneBallClick);
        this.ballTypeProp = transform.Find("BallTypeProp").GetComponent<Button>();
        this.ballTypeProp.onClick.AddListener(RemoveBallTypeClick);
        this.changeProp = transform.Find("ChangeProp").GetComponent<Button>();
        this.changeProp.onClick.AddListener(ChangeBallClick);
        
    }

    private void OnEnable()
    {
        // Button visibility is refreshed every time the panel is enabled.
        PropIsUnlockByModel();
    }

    private void PropIsUnlockByModel()
    {
        // Classic mode shows only the props saved as unlocked, and Checkpoint mode shows all
        // three. Any other mode leaves visibility as it was.
        switch (GameDefine.model)
        {
            case GameModel.Classic:
                PropIsUnlock();
                break;
            case GameModel.Checkpoint:
                ballprop.gameObject.SetActive(true);
                ballTypeProp.gameObject.SetActive(true);
                changeProp.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 判断道具是否解锁
    /// </summary>
    public void PropIsUnlock()
    {
        ballprop.gameObject.SetActive(GameSave.Instance.IsBallProp);
        ballTypeProp.gameObject.SetActive(GameSave.Instance.IsBallTypeProp);
        changeProp.gameObject.SetActive(GameSave.Instance.IsChangeProp);
    }

    /// <summary>
    /// 按钮：消除任意一个球
    /// </summary>
    private void RemoveOneBallClick()
    {
        InitPropTwenn();
        RemoveOneBall();
    }

    /// <summary>
    /// 消除任意一个球
    /// </summary>
    public void RemoveOneBall()
    {
        // Clicking the prop that is already active falls to the else branch, which only cancels
        // it.
        if (!isBallProp)
        {
            InitProp();
            RecoveryBall();

            // The free flag bypasses the gold check. Gold is only compared with the cost here, not
            // taken.
            if (GameSave.Instance.IsBallPropFree || IsPropByGold(GameDefine.removeBallGold))
            {
                isBallProp = true;
                ShowText("点击消除任意一个球(消耗2个金币)");
                PropScale(ballprop.gameObject, true);
                GridManager.Instance.BallTweenScale();
            }
            else
            {
                Debug.Log("金币不足");
                ShowShop();
            }

        }
        else
        {
            InitProp();
            RecoveryBall();
        }


    }

    /// <summary>
    /// 按钮：消除相同类型的球
    /// </summary>
    private void RemoveBallTypeClick()
    {
        InitPropTwenn();
        RemoveBallType();
    }

    /// <summary>
    /// 消除相同类型的球
    /// </summary>
    public void RemoveBallType()
    {
        if (!isBallTypeProp)
        {
            InitProp();
            RecoveryBall();

            if (GameSave.Instance.IsBallTypePropFree || IsPropByGold(GameDefine.removeBallTypeGold))
            {
                isBallTypeProp = true;
                ShowText("消除所有相同颜色的球(消耗4个金币)");
                PropScale(ballTypeProp.gameObject, true);
                // Highlights the balls of the most common type on the board.
                GridManager.Instance.BallTweenScaleByType();
            }
            else
            {
                Debug.Log("金币不足");
                ShowShop();
            }
        }
        else
        {
            InitProp();
            RecoveryBall();
        }
    }

    /// <summary>
    /// 按钮：交换两颗球的位置
    /// </summary>
    private void ChangeBallClick()
    {
        InitPropTwenn();
        ChangeBall();
    }

    /// <summary>
    /// 交换两颗球的位置
    /// </summary>
    public void ChangeBall()
    {
        if (!isChangeProp)
        {
            InitProp();
            RecoveryBall();

            if (GameSave.Instance.IsChangePropFree || IsPropByGold(GameDefine.changeBallGold))
            {
                isChangeProp = true;
                ShowText("交换两个球的位置(消耗2个金币)");
                // The swap prop highlights no balls.
                PropScale(changeProp.gameObject, true);
            }
            else
            {
                Debug.Log("金币不足");
                ShowShop();
            }
        }
        else
        {
            InitProp();
            RecoveryBall();
        }
    }

    /// <summary>
    /// 初始化道具按钮
    /// </summary>
    public void InitProp()
    {
        // Clears every prop mode and restores button sizes, ball tweens and the hint text, so it
        // serves both as the cancel and as the reset before a new mode.
        isBallProp = false;
        isBallTypeProp = false;
        isChangeProp = false;

        PropScale(ballprop.gameObject, false);
        PropScale(ballTypeProp.gameObject, false);
        PropScale(changeProp.gameObject, false);
        GridManager.Instance.BallTweenScaleClose();
        HideText();
    }

    /// <summary>
    /// 判断是否免费道具或者道具数量
    /// </summary>
    /// <param name="gold"></param>
    /// <returns></returns>
    private bool IsPropByGold(int gold)
    {
        // The balance only has to reach the cost, so an equal amount passes.
        if (GameSave.Instance.Gold >= gold)
        {
            return true;
        }
        return false;
    }

    private void RecoveryBall()
    {
        // Drops any ball the player had selected, so a prop mode never starts with a half-made
        // move.
        if (BallManager.Instance.selectBall != null) 
        {
            BallManager.Instance.selectBall.GetComponent<BasicTween>().Clear();
            BallManager.Instance.selectBall = null;
            GridManager.Instance.selectGrid = null;
        }
    }

    public void SetPauseNode(bool stop) 
    {
        // Passing true lets the three buttons receive clicks, and false makes them ignore clicks.
        ballprop.GetComponent<Image>().raycastTarget = stop;
        ballTypeProp.GetComponent<Image>().raycastTarget = stop;
        changeProp.GetComponent<Image>().raycastTarget = stop;
    }

    private void ShowShop() 
    {
        // The shortage message is shown through GridManager's text callback.
        GridManager.Instance.GoShowText("金币不足");
    }


    public void PropScale(GameObject prop, bool isStart)
    {
        if (isStart)
        {
            // An active prop is shown at 1.5 times its normal size.
            prop.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }
        else
        {
            prop.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    //解锁后动画播放
    public void BallPropTween(bool isStart)
    {
        if (isStart)
        {
            ballprop.GetComponent<BasicTween>().Play();
        }
        else
        {
            ballprop.GetComponent<BasicTween>().Clear();
        }
    }

    public void BallTypePropTween(bool isStart)
    {
        if (isStart)
        {
            ballTypeProp.GetComponent<BasicTween>().Play();
        }
        else
        {
            ballTypeProp.GetComponent<BasicTween>().Clear();
        }
    }

    public void ChangePropTween(bool isStart)
    {
        if (isStart)
        {
            changeProp.GetComponent<BasicTween>().Play();
        }
        else
        {
            changeProp.GetComponent<BasicTween>().Clear();
        }
    }

    public void InitPropTwenn() 
    {
        // Runs before every prop click: it stops all unlock tweens and closes GridManager's text
        // and help tips.
        BallPropTween(false);
        BallTypePropTween(false);
        ChangePropTween(false);
        GridManager.Instance.GoHideText();
        GridManager.Instance.GoHelpTipsClose();
    }


    public bool GetBallProp() 
    {
        return isBallProp;
    }

    public bool GetBallTypeProp()
    {
        return isBallTypeProp;
    }

    public bool GetBallChangeBallProp()
    {
        return isChangeProp;
    }
}
