/*
 * Sets up Unity IAP with every id in idList registered as a consumable, and routes store results
 * to the success and failed delegates. OnEnable starts initialization when the device has a
 * network connection and no earlier attempt has succeeded. OnInitialized then stores the
 * controller and extensions in static fields shared by all instances. Purchases go through
 * OnPurchaseClicked, and restores go through OnRestore, which only reaches the Apple extension on
 * iPhone or macOS players.
 */
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using UnityEngine;
public class PurchaseManager :MonoBehaviour, IStoreListener
{
    private static IStoreController m_Controller;                          // The Unity Purchasing system.
    private static IAppleExtensions m_AppleExtensions;
    private static IExtensionProvider m_ExtensionProvider;

    /// <summary>
    /// Despite the name, this is set true only by a successful initialization and false by a failed
    /// one, so each enable with network access retries until one attempt succeeds.
    /// </summary>
    public static bool InternetAvailable =false;//两个都必

    public string[] idList;//只有这个判断可以初始化
    public static PurchaseManager instance;

    void Awake()
    {
        // Each Awake overwrites instance, so the most recently woken component is the one
        // reachable statically.
        instance = this;
    }
    static bool PurchaseAvailable = true;
    private void OnEnable()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)//修改需有网络才可以初始化
        {
            PurchaseAvailable = true;
            if (!InternetAvailable)
            {
                
                InitUnityPurchase();
            }
        }
        else
        {
            PurchaseAvailable = false;
        }
    }
    public void InitUnityPurchase()
    {

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        for (int i = 0; i < idList.Length; i++)
        {
            builder.AddProduct(idList[i], ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_ExtensionProvider = extensions;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // Deferred purchases are reported to OnDeferred, which only logs them.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        InternetAvailable = true;
        Debug.Log("IAP初始化成功");
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        InternetAvailable = false;
        // PurchasingUnavailable is logged as the device having in-app purchasing disabled; every
        // failure reason clears the initialized flag.
        if (error == InitializationFailureReason.PurchasingUnavailable)
        {
            print("手机设置了禁止APP内购");
        }
        Debug.Log("IAP初始化失败");
    }
    public delegate void BuyFailed();
    public delegate void BuySuccess(string str);
    public BuySuccess success;
    public BuyFailed failed;

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        print("购买失败");
        if (failed != null)
        {
            failed();
        }

    }
    //关键点进行确认支付成功
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("购买成功");
        if (success != null)
        {
            // success receives the product id, and returning Complete tells the store the
            // transaction is finished.
            success(e.purchasedProduct.definition.id);
        }
        Debug.Log("当前商品id: " + e.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }
    void OnDeferred(Product item)
    {
        print("网速慢");
    }
    /// <summary>
    /// 监听按键并发起购买
    /// </summary>
    public void OnPurchaseClicked(string ButtonId)
    {
        Debug.Log("发起购买");
        // Until initialization succeeds there is no controller, so the click is reported straight
        // to failed.
        if (m_Controller == null)
        {
            if (failed != null)
            {
                failed();
            }
            return;
        }
        m_Controller.InitiatePurchase(ButtonId);
    }
    /// <summary>
    /// 是否初始化
    /// </summary>
    /// <returns></returns>
    private bool IsInitialized()
    {
        // Requires both stored values, which OnInitialized sets together.
        return m_Controller != null && m_ExtensionProvider != null;
    }
    public void OnRestore()
    {
        // In the editor the restore is only logged as a success, and no store call is made.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("Restore success!");
        }
        else
        {
            Debug.Log("触发恢复");
            RestorePurchases();
        }
    }
    // Restore purchases using Apple Store Kit.
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("没出初始化");
            return;
        }

        // Fetch the Apple store-specific subsystem.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Begin the asynchronous process of restoring purchases.
            Debug.Log("发起恢复请求");
        var apple = m_ExtensionProvider.GetExtension<IAppleExtensions>();
        // 提供购买恢复完成的回调函数
        apple.RestoreTransactions((result) =>
        {
            HandleRestored(result);
        });
    }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("恢复购买失败. 不支持这个平台. 当前平台 = " + Application.platform);
        }
    }

    void HandleRestored(bool result)
    {
        if (result)
        {
            Debug.Log("Restore success!");
        }
        else
        {
            Debug.Log("Restore Failed!");
        }
    }
}
