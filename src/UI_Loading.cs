using UnityEngine;

/// <summary>
/// Loading animation that lights the entries of light one by one, then darkens them the same way.
/// </summary>
class UI_Loading : AUIBase
{
    public GameObject[] light;     //存储灯光组
    float time;                    //计时
    int index;                    //当前一像和灯光组的下标
    public float timeLimit;        //变换灯光的时间限制
    bool display = true;           //亮暗切换

    // Use this for initialization
    void Start()
    {
    
    }

    private void OnEnable()
    {
        time = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Within each timeLimit period the current light is set, so one light switches per period.
        if (Time.time - time < timeLimit)
        {
            light[index].SetActive(display);
        }
        else
        {
            time = Time.time;
            index++;
            // After the last light the pass reverses between on and off and starts again at index
            // 0.
            if (index >= light.Length)
            {
                display = !display;
                index = 0;
            }
        }
    }
}
