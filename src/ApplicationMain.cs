/*
 * Boots the application: Start builds the application state machine, registers two SDK callbacks
 * and records the previous session's play time, and Update then advances the state machine by each
 * frame's delta time. GetData runs when the SDK invokes its callback. It copies any non-empty
 * remote parameters over the rating-prompt texts and counters in GameDefine's static fields, so
 * any parameter that comes back empty leaves its built-in default in place.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using StateMachines.Application;

public class ApplicationMain : MonoBehaviour
{
    /// <summary>
    /// Stays null until Start runs, which is why Update checks it before ticking.
    /// </summary>
    private ApplicationStateMachine stateMachine;

	// Use this for initialization
	void Start ()
    {
        stateMachine = new ApplicationStateMachine();
        GameCenterManager.Instance.SetGameCenterInitCallBack(GameCenterSign);
        SDKTool.Instance.SetZYInfCallBack(GetData);
        // Copies the stored GameTime into LastGameTime once per launch, before the state machine's
        // first Update.
        UpdateLastGameTime();
    }

    // Update is called once per frame
    void Update ()
    {
	    if(stateMachine!=null)
        {
            stateMachine.Update(Time.deltaTime);
        }
	}

    private void GetData()
    {
        string tmpData = SDKTool.Instance.ZyTools.GetParamOf("RateTitle");
        if (tmpData != string.Empty)
        {
            GameDefine.RateTitle = tmpData;
        }

        tmpData = SDKTool.Instance.ZyTools.GetParamOf("RateContent");
        if (tmpData != string.Empty)
        {
            GameDefine.RateContent = tmpData;
        }

        tmpData = SDKTool.Instance.ZyTools.GetParamOf("RateOK_Btn");
        if (tmpData != string.Empty)
        {
            GameDefine.RateOK_Btn = tmpData;
        }

        tmpData = SDKTool.Instance.ZyTools.GetParamOf("RateCancel_Btn");
        if (tmpData != string.Empty)
        {
            GameDefine.RateCancel_Btn = tmpData;
        }

        tmpData = SDKTool.Instance.ZyTools.GetParamOf("RateSuccess");
        if (tmpData != string.Empty)
        {
            GameDefine.RateSuccess = tmpData;
        }

        tmpData = SDKTool.Instance.ZyTools.GetParamOf("RateCount");
        if (tmpData != string.Empty)
        {
            // int.Parse throws FormatException on non-numeric text, and then the parameters after
            // this one are not read.
            GameDefine.RateCount = int.Parse(tmpData);
        }

        tmpData = SDKTool.Instance.ZyTools.GetParamOf("ShowRateByTime");
        if (tmpData != string.Empty)
        {
            GameDefine.ShowRateByTime = int.Parse(tmpData);
        }
    }

    

    /// <summary>
    /// 更新最后一次游戏的时间
    /// </summary>
    private void UpdateLastGameTime()
    {
        GameSave.Instance.LastGameTime = GameSave.Instance.GameTime;
    }

    /// <summary>
    /// 登录GameCenter
    /// </summary>
    /// <param name="falg"></param>
    private void GameCenterSign(bool falg)
    {
        if (falg)
        {
            Debug.Log("GameCenter登录成功");
        }
        else
        {
            Debug.Log("GameCenter登录失败");
        }
    }
}
