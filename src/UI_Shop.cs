/*
 * Runs the coin shop. Awake fills each slot in recharge from the config at the same index, shows
 * its gold and price, and maps each commodity id back to its index. A tap calls Buy, which opens
 * the loading panel and passes the id to PurchaseManager together with success and failure
 * handlers. On success the config's gold is added, large packs turn ads off, and the one-shot
 * refresh callback set through SetEvent is invoked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class UI_Shop : AUIBase
{
    private GameEvent onUpdateGold;

    [System.Serializable]
    public class Config
    {
        public int gold;        //大于等于25可消除广告
        public int price;
        public string commodityId;
    }

    public Config[] configs;
    public Transform[] recharge;    //充值选项
    Button closeBtn;
    PurchaseManager purchaseManager;
    public bool isGameUI;
    bool lockUI;
    /// <summary>
    /// Maps a commodity id to its index in configs so PurchaseSuccess can find the gold amount.
    /// </summary>
    Dictionary<string, int> goodsInfo = new Dictionary<string, int>();
    public void SetEvent(GameEvent updateGold)
    {
        onUpdateGold = updateGold;
    }

    void UpdateGold()
    {

        if (onUpdateGold != null)
        {        
            onUpdateGold();
            onUpdateGold = null;
        }
    }

    private void Awake()
    {
        closeBtn = transform.Find("BG/GoBack").GetComponent<Button>();
        closeBtn.onClick.AddListener(CloseUI);
       
        InitInfo();
    }

    private void OnEnable()
    {
        GameDefine.HideBanner();

    }
    void InitInfo()
    {
        purchaseManager = GetComponent<PurchaseManager>();

        #region 充值内容
        // configs needs at least as many entries as recharge. A repeated commodityId makes
        // Dictionary.Add throw and stops the setup loop.
        for (int i = 0; i < recharge.Length; i++)
        {
            Text reward = recharge[i].transform.Find("Reward").GetComponent<Text>();
            Text price = recharge[i].transform.Find("Price/Price").GetComponent<Text>();
            Button buyBtn = recharge[i].transform.Find("Price").GetComponent<Button>();

            goodsInfo.Add(configs[i].commodityId, i);

            reward.text = "+" + configs[i].gold;
            price.text = configs[i].price.ToString();
            AddOnclick(buyBtn, i);
        }
        #endregion
    }

    /// <summary>
    /// Only indices 0 to 4 receive a handler, so a sixth slot would have no click action.
    /// </summary>
    void AddOnclick(Button btn, int index)
    {
        switch (index)
        {
            case 0:
                btn.onClick.AddListener(BuyOnclick_0);
                break;
            case 1:
                btn.onClick.AddListener(BuyOnclick_1);
                break;
            case 2:
                btn.onClick.AddListener(BuyOnclick_2);
                break;
            case 3:
                btn.onClick.AddListener(BuyOnclick_3);
                break;
            case 4:
                btn.onClick.AddListener(BuyOnclick_4);
                break;
            default:
                break;
        }
    }

    void Buy(string commodityId)
    {
        if (PurchaseManager.InternetAvailable)
        {

            // lockUI ignores further taps until the purchase reports success or failure, so only
            // one request is pending at a time.
            if (!lockUI)
            {
                lockUI = true;
                OpenLoading();
                purchaseManager.success = PurchaseSuccess;
                purchaseManager.failed = PurchaseFailed;
                purchaseManager.OnPurchaseClicked(commodityId);
            }
        }
        else
        {
            Debug.Log("初始化失败");
            UIManager.Instance.GetUI("UI_PurchaseFailed", true);
        }
    }

    void PurchaseSuccess(string id)
    {
        lockUI = false;
        CloseLoading();
        // For example, if the id belongs to configs[2] with gold 30, the player gains 30 coins,
        // and since 30 is at least 25 both ad types are switched off.
        int index = goodsInfo[id];
        GameSave.Instance.Gold += configs[index].gold;
        RemoveAD(configs[index].gold);
        UpdateGold();
        Debug.Log("购买成功");
        UIManager.Instance.GetUI("UI_PurchaseSuccess", true);
        purchaseManager.success = null;
    }

    void PurchaseFailed()
    {
        lockUI = false;
        CloseLoading();
        UIManager.Instance.GetUI("UI_PurchaseFailed", true);
        purchaseManager.success = null;
    }

    void BuyOnclick_0()
    {
        Buy(configs[0].commodityId);
    }

    void BuyOnclick_1()
    {
        Buy(configs[1].commodityId);
    }

    void BuyOnclick_2()
    {
        Buy(configs[2].commodityId);
    }

    void BuyOnclick_3()
    {
        Buy(configs[3].commodityId);
    }

    void BuyOnclick_4()
    {
        Buy(configs[4].commodityId);
    }

    void OpenLoading()
    {
        UIManager.Instance.GetUI("UI_Loading", true);

    }

    void CloseLoading()
    {
        UIManager.Instance.CloseUI("UI_Loading");
    }

    void RemoveAD(int value)
    {
        if(value >= 25)
        {
            GameSave.Instance.IsShowBanner = false;
            GameSave.Instance.IsShowInterstitial = false;
        }
    }

    /// <summary>
    /// The banner returns only when the shop was opened from the game screen. The lobby sets
    /// isGameUI to false.
    /// </summary>
    void CloseUI()
    {
        if (isGameUI)
        {
            GameDefine.ShowBanner();
        }
        gameObject.SetActive(false);
    }



}
