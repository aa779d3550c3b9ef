/*
 * Runs the help panel, whose back button hides it. While the panel is open the banner ad is
 * hidden, and it returns on close only when the panel was opened from the game screen (isGameUI).
 * UpdateTextColor marks the current difficulty label in red.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 简易帮助界面
/// </summary>
class UI_Help : AUIBase
{
    public bool isGameUI;
    private Button close;

    public Text text;
    public Text PrimaryText;
    public Text IntermediateText;
    public Text SeniorText;
    public Text PropText;

    /// <summary>
    /// Dark grey, with 50 out of 255 on each channel, used for every label that is not highlighted.
    /// </summary>
    Color textColor = new Color(50 / 255.0f, 50 / 255.0f, 50 / 255.0f);
    float fitsize = Mathf.Min(Screen.width / 1080.0f, Screen.height / 1920.0f);

    private void Awake()
    {
        close = transform.Find("BG/GoBack").GetComponent<Button>();
        close.onClick.AddListener(CloseUI);

        Init();
    }

    private void OnEnable()
    {
        GameDefine.HideBanner();
    }

    void Init()
    {

    }

    /// <summary>
    /// Levels 1, 2 and 3 turn the primary, intermediate and senior labels red in turn and reset the
    /// other two. Any other level leaves every color as it was.
    /// </summary>
    public void UpdateTextColor(int level)
    {
        switch (level)
        {
            case 1:
                PrimaryText.color = Color.red;
                IntermediateText.color = textColor;
                SeniorText.color = textColor;
                break;
            case 2:
                PrimaryText.color = textColor;
                IntermediateText.color = Color.red;
                SeniorText.color = textColor;
                break;
            case 3:
                PrimaryText.color = textColor;
                IntermediateText.color = textColor;
                SeniorText.color = Color.red;
                break;
            default:
                break;

        }
    }

    public void InitClolor()
    {
        PrimaryText.color = textColor;
        IntermediateText.color = textColor;
        SeniorText.color = textColor;

    }

    /// <summary>
    /// The banner is only restored when the caller set isGameUI, because the lobby opens this panel
    /// with it set to false.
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
