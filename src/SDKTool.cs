/*
 * Wraps an ad aggregation component and a tools component behind static calls for showing videos,
 * checking the network and asking for a rating. Awake wires this object's handlers to both
 * components' events before initializing them. Once parameters arrive or fail, all three ad zones
 * get refreshed configs, and after the config refresh succeeds or fails each zone is initialized.
 * Video and rating results come back through events and reach the caller's callback, which was
 * stored on the singleton when the request was made.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Both required components are added with this one, so the lazy GetComponent lookups in ZyAd and
/// ZyTools find them.
/// </summary>
[RequireComponent(typeof(ZYAdAggregate), typeof(ZYTools))]
public class SDKTool : MonoBehaviour
{
    /// <summary>
    /// 是否评价
    /// </summary>
    public static bool Evaluated
    {
        // The flag is stored as an int under one key: 1 for true, 0 for false. Any positive value
        // reads as true.
        get { return PlayerPrefs.GetInt("SDK_Evaluated", 0) > 0; }
        set
        {
            PlayerPrefs.SetInt("SDK_Evaluated", value ? 1 : 0);
            // Writes the preference to disk at once, so the flag survives an abrupt quit.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Set only by the first SDKTool to run Awake; later copies still subscribe and initialize but
    /// never replace it.
    /// </summary>
    static SDKTool instance;
    public static SDKTool Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Ad availability per zone: set true when that zone's ad is received and false when receiving
    /// fails.
    /// </summary>
    bool bannerAds = false;
    bool interstitialAds = false;
    bool videoAds = false;

    bool bannerAdsShowing = false;
    bool interstitialAdsShowing = false;
    bool videoAdsShowing = false;
    public bool isShowPingJia = false;

    bool inited = false;

    /// <summary>
    /// oneBanner latches on the first banner received, so isBanner is set true once and never again
    /// by this class.
    /// </summary>
    public bool oneBanner = false;
    public bool isBanner = false;

    [SerializeField]
    ZYAdAggregate zyAd;
    public ZYAdAggregate ZyAd
    {
        get
        {
            // Falls back to the sibling component when nothing was assigned in the inspector.
            if (zyAd == null)
            {
                zyAd = GetComponent<ZYAdAggregate>();
            }
            return zyAd;
        }
    }
    [SerializeField]
    ZYTools zyTools;
    public ZYTools ZyTools
    {
        get
        {
            if (zyTools == null)
            {
                zyTools = GetComponent<ZYTools>();
            }
            return zyTools;
        }
    }
    [SerializeField]
    ZYRateGate rateGate;
    public ZYRateGate RateGate
    {
        get
        {
            if (rateGate == null)
            {
                rateGate = GetComponent<ZYRateGate>();
            }
            return rateGate;
        }
    }

    /// <summary>
    /// 指盟平台的key值
    /// </summary>
    [SerializeField]
    string zyKey;
    /// <summary>
    /// app的appid
    /// </summary>
    [SerializeField]
    string appId;

    /// <summary>
    /// banner广告发布位名称(非价格配置详情)
    /// </summary>
    const string bannnerZoneName = "banner";
    /// <summary>
    /// 插屏广告发布位名称(非价格配置详情)
    /// </summary>
    const string interstitialZoneName = "插屏";
    /// <summary>
    /// 视频广告发布位名称(非价格配置详情)
    /// </summary>
    const string videoZoneName = "视频";

    /// <summary>
    /// 评价次数
    /// </summary>
    int rateAskCount = 0;

    /// <summary>
    /// Pending one-shot callbacks for the current video or rating request, held until the matching
    /// event arrives.
    /// </summary>
    SDKGameEvent<bool> onVideoADFinish;
    SDKGameEvent onVideoADFailed;
    SDKGameEvent<bool> onRateSuccess;

    public delegate void Application_parameter();
    Application_parameter back;

    string parameter_name;

    bool isUpdate;

    public bool isShareButtn = true;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Handlers are attached before the Init calls below, so events raised by or after those
        // calls reach this object.
        ZyTools.kOnGetParamBack += OnGetParamSuccess;
        // Reads the field directly. This works only because the ZyTools getter on the previous
        // line has already filled it.
        zyTools.kOnGetParamError += OnGetParamError;

        ZyAd.kRefreshRemoteConfigFailedEvent += ZyAd_KRefreshRemoteConfigFailedEvent;
        ZyAd.kRefreshRemoteConfigSucccessEvent += ZyAd_KRefreshRemoteConfigSucccessEvent;

        ZyAd.kAdDisplayEvent += ZyAd_KAdDisplayEvent;
        ZyAd.kAdCompleteEvent += ZyAd_KAdCompleteEvent;
        ZyAd.kAdRequestEvent += ZyAd_KAdRequestEvent;
        ZyAd.kAdSkippedEvent += ZyAd_KAdSkippedEvent;
        ZyAd.kAdReceivedEvent += ZyAd_KAdReceivedEvent;
        ZyAd.kAdFailToReceiveEvent += ZyAd_KAdFailToReceiveEvent;

        ZyTools.Init(zyKey, "iOS", appId);
        ZyTools.InitAdsdk();

        ZyTools.kOnRateBlock += OnRateSuccess;
        // Assigned rather than added, so it replaces any cancel handler attached before.
        ZyTools.kOnRateTipCancelBlock = OnRateCancel;
        ZyTools.kOnBigPicClose += OnBigPicAdClose;

        ZyAd.Init();
        Debug.LogWarning("正在初始化ZYSDK");
        inited = true;
    }

    void Start()
    {

    }

    void Application_Initiallise()
    {
    }

    void Update()
    {
        // isUpdate starts false, so polling begins at launch even when no callback has been set.
        if (isUpdate)
        {
            return;
        }
        // Checked every frame until the device is online and the "ZYVersion" parameter is
        // non-null. The callback then runs once and polling stops.
        if (Application.internetReachability != NetworkReachability.NotReachable && ZyTools.GetParamOf("ZYVersion") != null)
        {
            Application_Initiallise();
            if (back!=null)
            {
                back();
            }
            isUpdate = true;
        }
    }

    public void SetZYInfCallBack(Application_parameter back)
    {
        // Re-arms the polling in Update, so a callback set after the parameter arrived still runs
        // on the next frame.
        isUpdate = false;
        // Stored on the singleton, not on this, because only that instance's pending callback is
        // read.
        instance.back = back;
    }

    void IsOpenDebug()
    {
    }

    void OnBigPicAdClose()
    {
    }

    void OnRateSuccess()
    {
        // Persisted first, so the rating counts even when no callback is waiting.
        Evaluated = true;

        if (onRateSuccess != null)
        {
            onRateSuccess(true);
            // Cleared after firing, so a later rate event can't call it again.
            onRateSuccess = null;
        }
        PauseGame(false);
    }

    void OnRateCancel()
    {
        if (onRateSuccess != null)
        {
            onRateSuccess(false);
            onRateSuccess = null;
        }
    }

    void OnGetParamError(string msg)
    {
        Debug.LogWarning("正在获取聚合配置");
        // Both the error and success paths refresh all three zones, so ad setup continues even
        // when the parameter fetch fails.
        ZyAd.RefreshRemoteConfigs(ZYAdAggregate.ZYAGAdZoneType.Banner,
            ZYAdAggregate.ZYAGAdZoneType.Interstitial, ZYAdAggregate.ZYAGAdZoneType.Video);
    }

    void OnGetParamSuccess(string msg)
    {
        Debug.LogWarning("正在获取聚合配置");
        ZyAd.RefreshRemoteConfigs(ZYAdAggregate.ZYAGAdZoneType.Banner,
            ZYAdAggregate.ZYAGAdZoneType.Interstitial, ZYAdAggregate.ZYAGAdZoneType.Video);
    }

    void ZyAd_KAdFailToReceiveEvent(ZYAGAdPlatformConfig config)
    {
        Debug.LogWarning("获取" + config.zoneName + "广告失败");
        // Only the flag of the failing zone type is cleared; the others keep their state.
        if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Banner)
        {
            bannerAds = false;
        }
        else if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Interstitial)
        {
            interstitialAds = false;
        }
        else if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Video)
        {
            videoAds = false;
        }
    }

    void ZyAd_KAdReceivedEvent(ZYAGAdPlatformConfig config)
    {
        Debug.LogWarning("获取" + config.zoneName + "广告成功");
        Debug.Log("config.zoneType = " + config.zoneType.ToString());
        if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Banner)
        {
            // Example: two banner receipts leave oneBanner and isBanner true after the first. If
            // isBanner is then set false elsewhere, the second receipt leaves it false.
            if (!oneBanner)
            {
                oneBanner = true;
                isBanner = true;
            }
            bannerAds = true;
        }
        else if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Interstitial)
        {
            interstitialAds = true;
        }
        else if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Video)
        {
            videoAds = true;
        }
    }

    void ZyAd_KAdSkippedEvent(ZYAGAdPlatformConfig config)
    {
        Debug.LogWarning(config.zoneName + "广告展示被跳过");
        // Unlike the finish callback, this one is not cleared, so it stays set until the next
        // ShowVideo replaces it.
        if (onVideoADFailed != null)
        {
            onVideoADFailed();
        }
        PauseGame(false);
    }

    void ZyAd_KAdRequestEvent(ZYAGAdPlatformConfig config)
    {
        Debug.LogWarning("正在获取" + config.zoneName + "广告");
    }

    void ZyAd_KAdCompleteEvent(ZYAGAdPlatformConfig config)
    {
        Debug.LogWarning(config.zoneName + "广告展示完成");
        if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Video)
        {
            PauseGame(false);
            // The finish callback runs with true and is then dropped, so each ShowVideo request
            // gets at most one success call.
            if (onVideoADFinish != null)
            {
                onVideoADFinish(true);
                onVideoADFinish = null;
            }
        }
        else if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Interstitial)
        {
            PauseGame(false);
        }

    }

    void ZyAd_KAdDisplayEvent(ZYAGAdPlatformConfig config)
    {
        Debug.LogWarning(config.zoneName + "广告正在展示");
        if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Interstitial)
        {
        }
        else if (config.zoneType == ZYAdAggregate.ZYAGAdZoneType.Video)
        {
        }

    }

    void ZyAd_KRefreshRemoteConfigSucccessEvent()
    {
        // Each banner is hidden right after it is initialized, so none appears until shown.
        ZyAd.InitBanner(bannnerZoneName);
        ZyAd.HideBanner(bannnerZoneName);
        ZyAd.InitInterstitial(interstitialZoneName);
        ZyAd.InitVideo(videoZoneName);
        Debug.LogWarning("聚合配置获取成功");
    }

    void ZyAd_KRefreshRemoteConfigFailedEvent(string errorMessage)
    {
        // Same setup as on success, so every zone is initialized whether or not the remote config
        // loaded.
        ZyAd.InitBanner(bannnerZoneName);
        ZyAd.HideBanner(bannnerZoneName);
        ZyAd.InitInterstitial(interstitialZoneName);
        ZyAd.InitVideo(videoZoneName);
        Debug.LogWarning("聚合配置获取失败");
    }

    #region 对外接口
    #region 广告方法
    /// <summary>
    /// 显示banner
    /// </summary>
    public static void ShowBanner()
    {
        return;
    }

    /// <summary>
    /// 隐藏banner
    /// </summary>
    public static void HideBanner()
    {
        return;
    }

    /// <summary>
    /// 展示插屏
    /// </summary>
    public static void ShowInterstitial()
    {
        Debug.Log("显示插屏广告");
        return;
    }

    /// <summary>
    /// 展示视频
    /// </summary>
    public static void ShowVideo(SDKGameEvent<bool> callback, SDKGameEvent VideoPuss)
    {
        Debug.LogWarning("显示视频广告");
        // Callbacks are stored before the request because results arrive later through the
        // complete and skipped events. A second call overwrites callbacks still pending. If no
        // SDKTool has run Awake, Instance is null and this throws.
        Instance.onVideoADFinish = callback;
        Instance.onVideoADFailed = VideoPuss;
        Instance.ZyAd.ShowVideo(videoZoneName);
    }

    static void PauseGame(bool pause)
    {
    }

    /// <summary>
    /// 边框广告
    /// </summary>
    public static void ShowRoundZYAds(bool show)
    {
    }

    /// <summary>
    /// 角标
    /// </summary>
    public static void ShowTriangleZYAds(bool show)
    {
    }

    public static void ShowWelcomeAds()
    {
    }

    #endregion

    #region 网络
    public static NetworkReachability GetNetworkReachabilityType()
    {
        return Application.internetReachability;
    }

    public static bool IsNetworking()
    {
        // Returns true for carrier data or local network, false when unreachable. Each branch
        // reads reachability again.
        if (GetNetworkReachabilityType() == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            Debug.Log("当前为运行商网络（2g、3g、4g）");
            return true;
        }
        else if (GetNetworkReachabilityType() == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Debug.Log("当前为Wifi网络");
            return true;
        }
        else if (GetNetworkReachabilityType() == NetworkReachability.NotReachable)
        {
            Debug.Log("没有连接网络");
            return false;
        }
        return false;
    }
    #endregion

    #region 打分
    /// <summary>
    /// 打分
    /// </summary>
    public static void Rate(
        string title,
        string text,
        string btnOk,
        string btnCanel,
        string reteOk,
        SDKGameEvent<bool> callback)
    {
        // Stored before the prompt opens. OnRateSuccess later passes true and OnRateCancel passes
        // false, and each then clears it.
        Instance.onRateSuccess = callback;
        Instance.ZyTools.RateWithTip(title, text, btnOk, btnCanel, reteOk);
    }
    #endregion
    #endregion
}
