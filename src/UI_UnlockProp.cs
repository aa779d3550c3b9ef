/*
 * Announces a newly unlocked item. Each Unlock method sets that item's free flag in GameSave,
 * writes its description and cost, and shows only that item's icon. The trial button just hides
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

class UI_UnlockProp : AUIBase
{
    private GameEvent onProp;
    Text content;
    GameObject ballProp,ballTyepProp,changeProp;
    Button trialBtn;

    private void Awake()
    {
        content = transform.Find("BG/Root/Content").GetComponent<Text>();
        ballProp = transform.Find("BG/Root/Prop/BallProp").gameObject;
        ballTyepProp = transform.Find("BG/Root/Prop/BallTypeProp").gameObject;
        changeProp = transform.Find("BG/Root/Prop/ChangeProp").gameObject;
        trialBtn = transform.Find("BG/Root/TrialBtn").GetComponent<Button>();
        trialBtn.onClick.AddListener(Trial);
    }

    void UpdateContent(string text)
    {
        content.text = text;
    }

    /// <summary>
    /// The three flags map in order to the ball, ball-type and change icons.
    /// </summary>
    void ShowProp(bool flag1,bool flag2,bool flag3)
    {
        ballProp.gameObject.SetActive(flag1);
        ballTyepProp.gameObject.SetActive(flag2);
        changeProp.gameObject.SetActive(flag3);
    }

    /// <summary>
    /// Sets the free flag first and then the text, so the flag is already saved by the time the
    /// panel is visible.
    /// </summary>
    public void UnlockBall()
    {
        GameSave.Instance.IsBallPropFree = true;
        UpdateContent("点击消除任意一个球(消耗2个金币)");
        ShowProp(true, false, false);
    }

    public void UnlockBallType()
    {
        GameSave.Instance.IsBallTypePropFree = true;
        UpdateContent("消除所有相同颜色的球(消耗4个金币)");
        ShowProp(false, true, false);
    }

    public void UnlockChange()
    {
        GameSave.Instance.IsChangePropFree = true;
        UpdateContent("交换两个球的位置(消耗2个金币)");
        ShowProp(false, false, true);
    }

    /// <summary>
    /// Hides the panel only; the free flag was already set when the item was unlocked.
    /// </summary>
    void Trial()
    {
        gameObject.SetActive(false);
    }
}
