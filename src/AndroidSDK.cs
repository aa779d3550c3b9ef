/*
 * Connects the game to the Android activity and to the object held in zyTools. Each Call_ or CAll_
 * method looks up UnityPlayer.currentActivity, invokes a Java method by name, and logs any
 * exception. The public methods that take one string, such as PayCallBack, OnInterstitialAdClick,
 * OnVideoAdCallBack, VideoInitSucc and BannerSuccessShow, turn results like "1" into calls on the
 * delegate stored when the request was made. The static settings start from defaults and are
 * overwritten by GetParam when zyTools raises kOnGetParamBack; the rate prompt, the ad gates and
 * the banner time range read them. First start time, run time, the rated flag and the gift
 * countdown are kept in PlayerPrefs through static properties that reach the fields through
 * Instance, so Awake has to set _instance before any of them is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SDK调用接口
/// </summary>
[RequireComponent(typeof(ZYTools))]
public class AndroidSDK : MonoBehaviour
{
    /// <summary>
    /// Selects the unit in which TDOA returns the whole gap between two times.
    /// </summary>
    public enum _time
    {
        /// <summary>
        /// Numbering starts at 0. TDOA switches on these four names, so any other value cast to
        /// _time reaches its -1 return.
        /// </summary>
        days = 0,//获取相差天数
        housrs,//获取相差小时数
        minutes,//获取相差分钟数
        seconds//获取相差秒数
    }

    #region 关于评价的信息
    /// <summary>
    /// 中文评价信息集
    /// </summary>
    public static string RateTitleCN = "玩的开心吗？";
    /// <summary>
    /// Each of these defaults stays until GetParam finds a non-empty online value under the same
    /// key. Rate shows the CN set when the system language is any Chinese variant and the EN set
    /// otherwise.
    /// </summary>
    public static string RateTextCN = "给我们一个评价吧，祝你好运！\n";
    public static string RateYesButCN = "现在就去";
    public static string RateNoButCN = "以后再说";
    public static string RateSuccButCN = "感谢您的评价";
    /// <summary>
    /// 英文评价信息集
    /// </summary>
    public static string RateTitleEN = "RATE US！";
    public static string RateTextEN = "Please give us a review.And good luck！\n";
    public static string RateYesButEN = "GO";
    public static string RateNoButEN = "No";
    public static string RateSuccButEN = "Thank you for your comment.";
    /// <summary>
    /// 每天首次弹出评价的时间间隔（单位为分钟）
    /// </summary>
    public static string TIME_INTERVAL = "30";
    /// <summary>
    /// 每日弹出评价的次数
    /// </summary>
    public static string RateNumber = "3";
    /// <summary>
    /// 是否投放Banner
    /// </summary>
    public static string BANNER = "0";
    /// <summary>
    /// 是否投放插屏
    /// </summary>
    public static string INTERSTITIAL = "0";
    /// <summary>
    /// 是否投放视频
    /// </summary>
    public static string VIDEO = "0";
    /// <summary>
    /// 限制投放Banner的时间段
    /// </summary>
    public static string TIME_RANGE = "0-24";

    /// <summary>
    /// 弹出插屏广告的游戏次数
    /// </summary>
    public static string InterstitialNumber = "-1";
    #endregion

    //单例
    private static AndroidSDK _instance;
    /// <summary>
    /// Assigned in Awake. The static properties near the end dereference it, so they throw a
    /// NullReferenceException if they are used before an AndroidSDK has woken.
    /// </summary>
    public static AndroidSDK Instance { get { return _instance; } }

    /// <summary>
    /// 集成商务SDK的组件,会在提交SDK工程中挂载
    /// </summary>
    public ZYTools zyTools;
    /// <summary>
    /// appApi的Key，每个应用独有的唯一字段
    /// </summary>
    public string zyKey;
    /// <summary>
    /// 支付回调
    /// </summary>
    public AndroidSDKGameEvent<string> PayEvent;
    /// <summary>
    /// 插屏广告回调
    /// </summary>
    public AndroidSDKGameEvent<bool> onAdByCallBack;
    /// <summary>
    /// 视频广告回调
    /// </summary>
    public AndroidSDKGameEvent<bool> onVideoAdCallBack;
    /// <summary>
    /// 评价奖励回调
    /// </summary>
    public AndroidSDKGameEvent<bool> onRateSuccess;
    /// <summary>
    /// 游戏开始时间
    /// </summary>
    private DateTime start;

    /// <summary>
    /// 强制更新时接口
    /// </summary>
    public AndroidSDKGameEvent AddParamCallBack;

    /// <summary>
    /// 统计玩家游戏次数
    /// </summary>
    public static int TheGameSession;

    /// <summary>
    /// Set only by VideoInitSucc, and only while VIDEO is "1". Once it is true, Call_InitVideoAd no
    /// longer asks the activity to initialise video.
    /// </summary>
    [NonSerialized] //视频广告是否初始化成功
    public bool videoLoadAd;
    /// <summary>
    /// Turned on by the FirstStartTime setter on the first launch only, read back from PlayerPrefs
    /// on resume, and turned off by Update_ThreeMinutes when the countdown reaches zero.
    /// </summary>
    [NonSerialized]//是否开启计时
    public bool if_timing;
    /// <summary>
    /// Seconds gathered from Time.deltaTime toward the next one-second step of the countdown in
    /// Update_ThreeMinutes.
    /// </summary>
    private float nexttime;

    #region (时限礼包)几个可以后台控制的数值

    /// <summary>
    /// 时限礼包，首次开始时间
    /// </summary>
    private string firstStartTime;
    /// <summary>
    /// 游戏已经运行的分钟数
    /// </summary>
    private int runTime;
    /// <summary>
    /// 评价按第几次弹出
    /// </summary>
    private int rateCountOnDay;
    /// <summary>
    /// 是否已经评价过了
    /// </summary>
    private bool isRated;

    /// <summary>
    /// 时限礼包基础倒计时(单位为s)
    /// </summary>
    [NonSerialized]
    public int starttime;

    #endregion
    /// <summary>
    /// 时限礼包倒计时时间
    /// </summary>
    int timing;

    #region BannerSDK参数
    /// <summary>
    /// Last value reported through BannerSuccessShow; it is true only when that message was "1".
    /// </summary>
    private bool banner_succ;
    /// <summary>
    /// Seconds left before Update_BannerIsShow asks for the banner again. It starts at 0, so the
    /// first call requests the banner at once.
    /// </summary>
    private float bannertime;
    /// <summary>
    /// Banner刷新间隔（单位为s）
    /// </summary>
    private float bannernexttime = 10;
    #endregion

    /// <summary>
    /// Removes the three handlers that Awake attached, so zyTools events stop reaching this
    /// component once it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        zyTools.kOnGetParamBack -= OnGetParamSuccess;
        zyTools.kOnRateBlock -= OnRateSuccess;
        zyTools.kOnGetParamError -= OnGetParamError;

    }

    /// <summary>
    /// 在线参数错误
    /// </summary>
    /// <param name="errorMessage"></param>
    private void OnGetParamError(string errorMessage)
    {
        // Only logs the error. Every setting keeps its default or the value it had before.
        Debug.Log("在线参数错误：" + errorMessage);
    }

    /// <summary>
    /// 在线参数回调成功
    /// </summary>
    /// <param name="msg"></param>
    private void OnGetParamSuccess(string msg)
    {
        Debug.Log("在线参数：" + msg);
        // The message is only logged. GetParam then reads each setting back from zyTools by key.
        GetParam();
    }

    /// <summary>
    /// 评价成功
    /// </summary>
    private void OnRateSuccess()
    {
        RateSuccess();
    }

    // Use this for initialization
    void Awake()
    {
        // Must come before FirstStartTime on the next line, because its accessors reach the
        // instance fields through Instance.
        _instance = this;

        //有关时限礼包的网络游戏会独有变量第一次开始时间，这个会在Awake中初始化
        FirstStartTime = DateTime.Now.ToString();

        // Falls back to the ZYTools on this object when the inspector field is empty.
        // RequireComponent ensures that such a component exists.
        if (zyTools == null)
        {
            zyTools = this.GetComponent<ZYTools>();
        }
        zyTools.Init(zyKey, "android", string.Empty);
        //商务SDK初始化
        zyTools.InitAdsdk();

        // These subscriptions are removed in OnDestroy. A parameter success runs GetParam, and a
        // rate block marks the game as rated through RateSuccess.
        zyTools.kOnGetParamBack += OnGetParamSuccess;
        zyTools.kOnRateBlock += OnRateSuccess;
        zyTools.kOnGetParamError += OnGetParamError;
    }

    /// <summary>
    /// Start runs after this object's Awake, so Instance is already set when CAll_Login is reached.
    /// </summary>
    void Start()
    {
        //集成友盟统计Android
        Umeng.Analytics.Start();

        //调用SDK登陆接口
        Instance.CAll_Login();
    }

    void Update()
    {
    }

    /// <summary>
    /// On pause, the minutes since start are added to the stored run time and the countdown is
    /// saved. On resume, the flag and the countdown are read back and start is reset, so the next
    /// pause counts only the time since resume.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Adds the whole minutes of this session: a 90-minute session adds 90.
            RunTime += (int)(DateTime.Now - start).TotalMinutes;
            SetTiming(timing);
        }
        else
        {
            // A missing key counts the same as 0, so the countdown stays off.
            if_timing = PlayerPrefs.HasKey("if_timing") && PlayerPrefs.GetInt("if_timing") == 1;
            // GetTiming falls back to starttime when no countdown has been saved yet.
            timing = GetTiming();
            start = DateTime.Now;
        }
    }

    /// <summary>
    /// 外退程序接口
    /// </summary>
    private void OnApplicationQuit()
    {
        // Same rule as on pause: the whole minutes of this session are added.
        RunTime += (int)(DateTime.Now - start).TotalMinutes;
        // SetTiming also stores if_timing and calls PlayerPrefs.Save, so the countdown is read
        // back on the next resume.
        SetTiming(timing);
    }

    /// <summary>
    /// 支付接口
    /// </summary>
    /// <param name="money">支付金额</param>
    /// <param name="verification">校验值（比如是哪种礼包）</param>
    /// <param name="productid">首冲限定礼包档位</param>
    /// <param name="paytype">支付方式(例：ALSide/Google)</param>
    /// <param name="PayCallBack">支付回调</param>
    public void Call_Pay(string money, string verification, string productid, string paytype, AndroidSDKGameEvent<string> PayCallBack)
    {
        try
        {
            // The callback is stored only when it is non-null, so passing null keeps the PayEvent
            // set by an earlier call. PayCallBack later invokes it with the native result string.
            if (PayCallBack != null)
            {
                PayEvent = PayCallBack;
            }
            // Any exception from the activity lookup or from the Java call lands in the catch and
            // is only logged, so the caller gets no error and no callback.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Pay", money, verification, productid, paytype);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// 支付接口
    /// </summary>
    /// <param name="money">支付金额</param>
    /// <param name="verification">校验值（比如是哪种礼包）</param>
    /// <param name="productid">首冲限定礼包档位</param>
    /// <param name="PayCallBack">支付回调</param>
    public void Call_Pay(string money, string verification, string productid, AndroidSDKGameEvent<string> PayCallBack)
    {
        // Same as the four-argument overload without paytype. The activity's Pay receives three
        // strings, so the Java side needs a matching three-string method.
        try
        {
            if (PayCallBack != null)
            {
                PayEvent = PayCallBack;
            }
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Pay", money, verification, productid);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// 支付接口
    /// </summary>
    /// <param name="money">支付金额</param>
    /// <param name="verification">校验值（比如是哪种礼包）</param>
    /// <param name="PayCallBack">支付回调</param>
    public void Call_Pay(string money, string verification, AndroidSDKGameEvent<string> PayCallBack)
    {
        // Only money and verification are passed, to a two-string Pay on the activity.
        try
        {
            if (PayCallBack != null)
            {
                PayEvent = PayCallBack;
            }
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Pay", money, verification);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// CAll登陆
    /// </summary>
    void CAll_Login()
    {
        // Called once from Start. Nothing in this class receives a login result.
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("Login");
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// CAll应用退出
    /// </summary>
    public void CAll_AppQuit()
    {
        // Only asks the activity to quit. AppQuit further down is the separate string handler that
        // calls Application.Quit itself.
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("AppQuit");
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// CAll打开底部Banner，若Banner是几秒弹一次，用该方法刷新；若Banner是游戏开始一直展示，用该方法展示
    /// </summary>
    public void CAll_ShowBannerAd()
    {
        try
        {
            if (BANNER.Equals("1"))
            {
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// CAll关闭底部Banner
    /// </summary>
    public void CAll_DestroyBannerAd()
    {
        try
        {
            if (BANNER.Equals("1"))
            {
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// 调用插屏广告
    /// </summary>
    public void CAll_ShowInterstitialAd(AndroidSDKGameEvent<bool> interstitialAdByCallBack)
    {
        try
        {
            // The callback is stored before the INTERSTITIAL check, so it is kept even while
            // interstitials are off. OnInterstitialAdClick invokes it once and then clears it.
            if (interstitialAdByCallBack != null)
            {
                onAdByCallBack = interstitialAdByCallBack;
            }
            if (INTERSTITIAL.Equals("1"))
            {
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// 加载后展示视频广告
    /// </summary>
    /// <param name="videoAdByCallBack"></param>
    public void CAll_ShowVideoAd(AndroidSDKGameEvent<bool> videoAdByCallBack)
    {
        try
        {
            // Stored before the VIDEO check, as for interstitials. OnVideoAdCallBack invokes it
            // once and then clears it.
            if (videoAdByCallBack != null)
            {
                onVideoAdCallBack = videoAdByCallBack;
            }
            if (VIDEO.Equals("1"))
            {
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }
    /// <summary>
    /// 获取视频初始化对象
    /// </summary>
    void Call_InitVideoAd()
    {
        try
        {
            // Asks for native video initialisation only while videos are enabled and VideoInitSucc
            // has not yet reported success.
            if (VIDEO.Equals("1") && !videoLoadAd)
            {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("InitVideoAd");
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// 低调手机显示
    /// </summary>
    /// <param name="text">手机显示内容</param>
    public void ShowToast(string text)
    {
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("ShowToast", text);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }
    }

    /// <summary>
    /// 在线强制更新咨询框点击退出按钮
    /// </summary>
    /// <param name="str"></param>
    public void AppQuit(string str)
    {
        // The str argument is ignored. Any call quits the application.
        Application.Quit();
    }

    #region 回调区域
    /// <summary>
    /// Android端支付成功回调(UM)
    /// </summary>
    /// <param name="succ">成功为0</param>
    public void PayCallBack(string succ)
    {
        // PayEvent is not cleared after the call, so the same delegate receives every later pay
        // result until a Call_Pay with a non-null callback replaces it.
        if (PayEvent != null)
        {
            PayEvent(succ);
        }
    }


    /// <summary>
    /// 插屏统计(UM)
    /// </summary>
    /// <param name="click"></param>
    public void OnInterstitialAdClick(string click)
    {
        // Resets timeScale to 1 whether or not a callback is waiting. Only "1" maps to true.
        // Clearing the delegate means a second message without a new request reaches nothing.
        Time.timeScale = 1;
        //回调并显示插屏广告
        if (onAdByCallBack != null)
        {
            if ("1".Equals(click))
            {
                onAdByCallBack(true);
            }
            else
            {
                onAdByCallBack(false);
            }
            onAdByCallBack = null;
        }
    }

    /// <summary>
    /// 视频条件达成
    /// </summary>
    /// <param name="show"></param>
    public void OnVideoAdCallBack(string show)
    {
        // Same flow as the interstitial handler: timeScale goes back to 1, "1" means true, and the
        // stored callback is used once.
        Time.timeScale = 1;
        //回调视频广告结果
        if (onVideoAdCallBack != null)
        {
            if ("1".Equals(show))
            {
                onVideoAdCallBack(true);
            }
            else
            {
                onVideoAdCallBack(false);
            }
            onVideoAdCallBack = null;
        }
    }

    /// <summary>
    /// 视频初始化成功检测
    /// </summary>
    /// <param name="succ"></param>
    public void VideoInitSucc(string succ)
    {
        // When VIDEO is not "1", the result is dropped and videoLoadAd keeps its previous value.
        if (VIDEO.Equals("1"))
            videoLoadAd = "1".Equals(succ);
    }
    #endregion


    #region 三个评论组件
    /// <summary>
    /// 点击评价按钮调用
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="proactive"></param>
    public void Rate(AndroidSDKGameEvent<bool> callback, bool proactive)
    {
        try
        {
            // proactive skips the CommentWhether gate. When the prompt is not due, an interstitial
            // may be shown instead if InterstitialIfShow allows it, with no callback and with the
            // interstitial callback left as it was.
            if (proactive || CommentWhether())
            {
                if (IsTranslate())
                {
                    zyTools.RateWithTip(RateTitleCN, RateTextCN, RateYesButCN, RateNoButCN, RateSuccButCN);
                }
                else
                {
                    zyTools.RateWithTip(RateTitleEN, RateTextEN, RateYesButEN, RateNoButEN, RateSuccButEN);
                }
                // Stored only when the prompt was raised. RateSuccess invokes it once and clears
                // it, and a null argument keeps any callback from an earlier Rate.
                if (callback != null)
                {
                    onRateSuccess = callback;
                }
            }
            else if (InterstitialIfShow())
            {
                CAll_ShowInterstitialAd(null);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(e);
        }

    }

    /// <summary>
    /// 评价成功回调
    /// </summary>
    public void RateSuccess()
    {
        // Rated is recorded whether or not a callback is waiting.
        IsRated = true;
        // The callback fires at most once per Rate call. A later rate success with nothing stored
        // only writes IsRated again.
        if (onRateSuccess != null)
        {
            onRateSuccess(true);
            onRateSuccess = null;
        }
    }

    #region 评论触发的倒计时方法
    /// <summary>
    /// 计算差值
    /// </summary>
    /// <returns>The ODA.</returns>
    /// <param name="starttime">Starttime.</param>
    /// <param name="endtime">Endtime.</param>
    /// <param name="time">Time.</param>
    int TDOA(DateTime starttime, DateTime endtime, _time time)
    {
        // Returns the absolute gap in whole units. For a gap of 1 h 25 min, minutes gives 85 and
        // hours gives 1.
        TimeSpan ts1 = new TimeSpan(starttime.Ticks);
        TimeSpan ts2 = new TimeSpan(endtime.Ticks);
        // Duration makes the order of the two dates irrelevant. The int casts truncate toward
        // zero, so a gap of 119 seconds gives 1 in minutes.
        TimeSpan ts = ts1.Subtract(ts2).Duration();
        switch (time)
        {
            case AndroidSDK._time.days:
                {
                    return (int)ts.TotalDays;
                }
            case AndroidSDK._time.housrs:
                {
                    return (int)ts.TotalHours;
                }
            case AndroidSDK._time.minutes:
                {
                    return (int)ts.TotalMinutes;
                }
            case _time.seconds:
                {
                    return (int)ts.TotalSeconds;
                }
        }
        // Reached only for a value outside the four named units. CommentWhether treats -1 as no
        // usable gap.
        return -1;
    }


    /// <summary>
    /// 弹评价是否满足
    /// </summary>
    /// <returns></returns>
    bool CommentWhether()
    {
        // Once IsRated is true, this method always returns false.
        if (!IsRated)
        {

            // Minutes since the first launch. The time was stored by Awake with
            // DateTime.Now.ToString() and is parsed back here with Convert.ToDateTime.
            int chatime = TDOA(Convert.ToDateTime(FirstStartTime), DateTime.Now, _time.minutes);

            int num;
            // Values that are not numbers fall back to 30 minutes and 3 prompts. With the
            // defaults, at 45 minutes and rateCountOnDay 1, the prompt is due and the count
            // becomes 2.
            int time = int.TryParse(TIME_INTERVAL, out num) ? num : 30;
            int count = int.TryParse(RateNumber, out num) ? num : 3;
            // The prompt is due once the minutes since the first start are at least the interval
            // and fewer than count prompts have been shown.
            if (chatime != -1 && rateCountOnDay < count && chatime >= time)
            {
                // rateCountOnDay is a plain field that is never saved, so it starts at 0 on every
                // launch.
                rateCountOnDay++;
                return true;
            }
        }
        Debug.Log("评价不能展示");
        return false;
    }

    /// <summary>
    /// Each setting is replaced only when zyTools returns a non-empty string for its key. The keys
    /// TimeInterval, Banner, Interstitial, Video and TimeRange feed fields with other names. An
    /// exception stops the remaining updates and keeps the ones already made.
    /// </summary>
    void GetParam()
    {
        try
        {
            if (zyTools.GetParamOf("InterstitialNumber") != string.Empty)
            {
                InterstitialNumber = zyTools.GetParamOf("InterstitialNumber");
            }
            if (zyTools.GetParamOf("RateTitleCN") != string.Empty)
            {
                RateTitleCN = zyTools.GetParamOf("RateTitleCN");
            }
            if (zyTools.GetParamOf("RateTextCN") != string.Empty)
            {
                RateTextCN = zyTools.GetParamOf("RateTextCN");
            }
            if (zyTools.GetParamOf("RateYesButCN") != string.Empty)
            {
                RateYesButCN = zyTools.GetParamOf("RateYesButCN");
            }
            if (zyTools.GetParamOf("RateNoButCN") != string.Empty)
            {
                RateNoButCN = zyTools.GetParamOf("RateNoButCN");
            }
            if (zyTools.GetParamOf("RateSuccButCN") != string.Empty)
            {
                RateSuccButCN = zyTools.GetParamOf("RateSuccButCN");
            }
            if (zyTools.GetParamOf("RateTitleEN") != string.Empty)
            {
                RateTitleEN = zyTools.GetParamOf("RateTitleEN");
            }
            if (zyTools.GetParamOf("RateTextEN") != string.Empty)
            {
                RateTextEN = zyTools.GetParamOf("RateTextEN");
            }
            if (zyTools.GetParamOf("RateYesButEN") != string.Empty)
            {
                RateYesButEN = zyTools.GetParamOf("RateYesButEN");
            }
            if (zyTools.GetParamOf("RateNoButEN") != string.Empty)
            {
                RateNoButEN = zyTools.GetParamOf("RateNoButEN");
            }
            if (zyTools.GetParamOf("RateSuccButEN") != string.Empty)
            {
                RateSuccButEN = zyTools.GetParamOf("RateSuccButEN");
            }

            if (zyTools.GetParamOf("TimeInterval") != string.Empty)
            {
                TIME_INTERVAL = zyTools.GetParamOf("TimeInterval");
            }
            if (zyTools.GetParamOf("RateNumber") != string.Empty)
            {
                RateNumber = zyTools.GetParamOf("RateNumber");
            }
            if (zyTools.GetParamOf("Banner") != string.Empty)
            {
                BANNER = zyTools.GetParamOf("Banner");
            }
            if (zyTools.GetParamOf("Interstitial") != string.Empty)
            {
                INTERSTITIAL = zyTools.GetParamOf("Interstitial");
            }
            if (zyTools.GetParamOf("Video") != string.Empty)
            {
                VIDEO = zyTools.GetParamOf("Video");
            }
            if (zyTools.GetParamOf("TimeRange") != string.Empty)
            {
                TIME_RANGE = zyTools.GetParamOf("TimeRange");
            }
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// 强制更新时调用强制更新
    /// </summary>
    /// <param name="addParam"></param>
    public void AddParam(AndroidSDKGameEvent addParam)
    {
        // A null argument keeps whatever callback was stored before.
        if (addParam != null)
        {
            AddParamCallBack = addParam;
        }
    }

    #endregion
    #endregion

    #region 时限礼包
    /// <summary>
    /// Returns the saved countdown in seconds, or starttime when none was saved, and also stores
    /// the result in timing.
    /// </summary>
    int GetTiming()
    {
        if (PlayerPrefs.HasKey("timing"))
        {
            timing = PlayerPrefs.GetInt("timing");
        }
        else
        {
            timing = starttime;
        }
        return timing;
    }

    /// <summary>
    /// Saves the countdown and the if_timing flag together and flushes them with Save, so
    /// OnApplicationPause can read both back on resume.
    /// </summary>
    void SetTiming(int time)
    {
        timing = time;
        PlayerPrefs.SetInt("timing", time);

        PlayerPrefs.SetInt("if_timing", if_timing ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Backed by PlayerPrefs. The getter prefers the saved string. The setter writes only when no
    /// value exists yet, so the first launch's time is kept on later launches and only that launch
    /// turns on if_timing.
    /// </summary>
    static string FirstStartTime
    {
        get
        {
            if (PlayerPrefs.HasKey("FirstStartTime"))
            {
                Instance.firstStartTime = PlayerPrefs.GetString("FirstStartTime");
            }
            return Instance.firstStartTime;
        }
        set
        {
            if (!PlayerPrefs.HasKey("FirstStartTime"))
            {
                Instance.firstStartTime = value;
                PlayerPrefs.SetString("FirstStartTime", Instance.firstStartTime);
                PlayerPrefs.Save();
                Instance.if_timing = true;
            }
        }
    }

    /// <summary>
    /// Total minutes played over all sessions. Reading loads it from PlayerPrefs and every write
    /// saves it, so += in the pause and quit handlers reads and then writes.
    /// </summary>
    static int RunTime
    {
        get
        {
            if (PlayerPrefs.HasKey("RunTime"))
            {
                Instance.runTime = PlayerPrefs.GetInt("RunTime");
            }
            return Instance.runTime;
        }
        set
        {
            Instance.runTime = value;
            PlayerPrefs.SetInt("RunTime", Instance.runTime);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The getter parses the saved string, which is "True" or "False" from bool.ToString.
    /// </summary>
    static bool IsRated
    {
        get
        {
            if (PlayerPrefs.HasKey("IsRated"))
            {
                Instance.isRated = bool.Parse(PlayerPrefs.GetString("IsRated"));
            }
            return Instance.isRated;
        }
        set
        {
            // Once the field is true, the setter cannot set it back to false, but it still
            // rewrites the saved string each time.
            if (!Instance.isRated)
            {
                Instance.isRated = value;
            }
            PlayerPrefs.SetString("IsRated", Instance.isRated.ToString());
            Debug.Log(Instance.isRated.ToString());
            PlayerPrefs.Save();
        }
    }


    #endregion

    #region 统计组件
    /// <summary>
    /// GA统计自带(1)
    /// </summary>
    /// <param name="name"></param>
    /// <param name="dic"></param>
    /// <param name="du"></param>
    [Obsolete("Please use GA.Event instead")]
    public void GA_Event(string name, Dictionary<string, string> dic, int du)
    {
        // Converts dic to a java.util.HashMap and passes it with du. Any exception is caught and
        // dropped without a log.
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject dicMap = DicToMap(dic);
            jo.Call("GA_Event", name, dicMap, du);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Overload without du. A null dic is passed on as a null map.
    /// </summary>
    [Obsolete("Please use GA.Event instead")]
    public void GA_Event(string name, Dictionary<string, string> dic)
    {
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject dicMap = DicToMap(dic);
            jo.Call("GA_Event", name, dicMap);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Sends only the event name, with no map.
    /// </summary>
    [Obsolete("Please use GA.Event instead")]
    public void GA_Event(string name)
    {
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("GA_Event", name);
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Dictionary转Map
    /// </summary>
    /// <param name="dictionary"></param>
    /// <returns></returns>
    AndroidJavaObject DicToMap(Dictionary<string, string> dictionary)
    {
        // A null dictionary gives null, not an empty map.
        if (dictionary == null) return null;
        AndroidJavaObject dicMap = new AndroidJavaObject("java.util.HashMap");
        foreach (KeyValuePair<string, string> kv in dictionary)
        {
            // Each pair becomes one String entry. put returns the previous value for that key,
            // which is read as a string and discarded.
            dicMap.Call<string>("put", kv.Key, kv.Value);
        }
        return dicMap;
    }
    #endregion
    /// <summary>
    /// 判断手机返回键
    /// </summary>
    /// <returns></returns>
    public bool ClickBack()
    {
        // Returns true on the frame Escape goes down, on any platform.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            return true;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断手机系统语言为中文
    /// </summary>
    /// <returns></returns>
    public bool IsTranslate()
    {
        // Simplified Chinese, Traditional Chinese and generic Chinese all count as Chinese.
        return Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseTraditional;
    }

    /// <summary>
    /// 判断网络状态
    /// </summary>
    /// <returns></returns>
    public bool IsNetworking()
    {
        // Carrier data and local network both count as online. NotReachable and any other value
        // return false.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            Debug.Log("当前为运行商网络（2g、3g、4g）");
            return true;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("没有连接网络");
            return false;
        }

        return false;
    }

    /// <summary>
    /// 从计时器中拿时间，并显示在主页面上
    /// </summary>
    /// <returns></returns>
    public string ShowTime()
    {
        // Formats the countdown seconds as mm:ss with zero padding. 125 gives 02:05, and minutes
        // above 99 show three digits, so 6000 gives 100:00.
        int minute = timing / 60;
        int second = timing % 60;
        string minuteStr = minute >= 10 ? minute.ToString() : "0" + minute;
        string secondStr = second >= 10 ? second.ToString() : "0" + second;
        return minuteStr + ":" + secondStr;
    }

    /// <summary>
    /// 判断投放Banner的时段
    /// </summary>
    /// <returns></returns>
    public bool JudgeTimeRange()
    {
        // TIME_RANGE lists hour ranges separated by '|', and both ends of a range are inclusive.
        // For "8-12|20-23" at 21:30 the second range matches, and the default "0-24" matches every
        // hour.
        int newTime = DateTime.Now.Hour;
        string tr = TIME_RANGE;
        try
        {
            string[] ss = tr.Split('|');
            for (int i = 0; i < ss.Length; i++)
            {
                string[] results = ss[i].Split('-');
                // A malformed entry throws here, and the method returns false even when a later
                // range would match.
                if (newTime - int.Parse(results[0]) >= 0 && newTime - int.Parse(results[1]) <= 0)
                    return true;
            }
        }
        catch (Exception e)
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// 后台倒计时统计控制
    /// </summary>
    public void Update_ThreeMinutes()
    {
        // Advances only when something calls it every frame, because Update in this class is
        // empty. Once a full second has gathered, one second comes off timing. At zero, timing
        // goes back to starttime and the countdown stops.
        if (if_timing)
        {
            if (timing > 0)
            {
                if (nexttime >= 1)
                {
                    timing--;
                    nexttime = 0;
                }
                else
                {
                    nexttime += Time.deltaTime;
                }
            }
            else
            {
                if_timing = false;
                timing = starttime;
            }
        }    
    }

    /// <summary>
    /// 初始化Banner的回调
    /// </summary>
    /// <param name="str"></param>
    public void BannerSuccessShow(string str)
    {
        banner_succ = "1".Equals(str);
    }

    /// <summary>
    /// 补刀Banner，因为Banner初始化成功后有几秒钟会丢failur，需要补一次
    /// </summary>
    public void Update_BannerIsShow()
    {
        // Counts down by deltaTime and, on reaching zero, resets to bannernexttime (10 s) and
        // requests the banner again. Called every frame, this gives one request about every 10
        // seconds.
        if (bannertime <= 0)
        {
            //当时间归零后，每隔10s继续拿一次Banner
            bannertime = bannernexttime;
            Instance.CAll_ShowBannerAd();
        }
        else
        {
            bannertime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// 判断插屏是否唤起
    /// </summary>
    /// <returns></returns>
    public bool InterstitialIfShow()
    {
        // A negative or unparsable InterstitialNumber turns interstitials off, and 0 allows them
        // every time. A value n above 0 allows them when TheGameSession is a multiple of n + 1, so
        // n = 2 allows sessions 0, 3 and 6.
        int num;
        num = int.TryParse(InterstitialNumber, out num) ? num : -1;
        if (num < 0) return false;
        if (num == 0) return true;
        if (TheGameSession % (num + 1) == 0) return true;
        return false;
    }

    /// <summary>
    /// 判断当前版本是否应该审核通过
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    [Obsolete("It's no use!Please")]
    public bool JudgeVersion(string version)
    {
        string[] bbh = UnityEngine.Application.version.Split('.');
        string[] sbbh = version.Split('.');
        if (sbbh.Length != 2)
        {
            for (int i = 0; i < bbh.Length; i++)
            {
                if (int.Parse(bbh[i]) <= int.Parse(sbbh[i]))
                {
                    return false;
                }
            }
        }
        return true;
    }

}
