/*
 * Confirmation panel shown after a purchase; its close button simply hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

class UI_PurchaseSuccess : AUIBase
{

    Button closeBtn;

    private void Awake()
    {
        closeBtn = transform.Find("BG/Root/Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(CloseUI);
    }

    void CloseUI()
    {
        gameObject.SetActive(false);
    }


}
