/*
 * Level select screen that shows checkpoints a page at a time. Two page Transforms from MoveObject
 * take turns. FlipPage fills the page being flipped in, and OnEnable refills the one on screen
 * from the save. ShowPage gives each slot its id, its target score (id times 10), its lock state
 * from PassValue and its star from StarUnlockList. Starting a level goes through a one-shot
 * CheckpointInfo callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡选择界面
/// </summary>
class UI_GameCheckpoint : AUIBase
{
    /// <summary>
    /// 关卡数量（整页）
    /// </summary>
    const int checkpointCount = 2 * GameDefine.checkpointCountByPage;
    /// <summary>
    /// 每关目标积分 = 关卡id × 10
    /// </summary>
    const int scoreByCheckpoint = 10;

    /// <summary>
    /// One-shot: GoStart clears it after use, so SetEvent must run again before the next start.
    /// </summary>
    private CheckpointInfo<int> onGoStart;
    public GameEvent onGoBack;

    Button goBackBtn, previousBtn, nextBtn;
    FitCheckpoint fit;
    MoveObject move;
    /// <summary>
    /// 当前显示的页（从0开始）
    /// </summary>
    int pageIndex;

    public void SetEvent(CheckpointInfo<int> goStart)
    {
        onGoStart = goStart;
    }

    private void Awake()
    {
        fit = transform.Find("BG/Page").GetComponent<FitCheckpoint>();
        move = transform.Find("BG/Page").GetComponent<MoveObject>();

        goBackBtn = transform.Find("BG/GoBack").GetComponent<Button>();
        goBackBtn.onClick.AddListener(GoBack);

        previousBtn = transform.Find("BG/PreviousBtn").GetComponent<Button>();
        previousBtn.onClick.AddListener(PreviousPage);

        nextBtn = transform.Find("BG/NextBtn").GetComponent<Button>();
        nextBtn.onClick.AddListener(NextPage);
    }

    private void OnEnable()
    {
        // 每次打开都按存档刷新当前页（通关后会解锁新关卡）
        ShowPage(move.page[move.Index], pageIndex);
    }

    void GoBack()
    {
        if (onGoBack != null)
        {
            onGoBack();
            onGoBack = null;
        }
    }

    void PreviousPage()
    {
        // Page 0 is the first page, so flipping back from it does nothing.
        if (pageIndex > 0)
        {
            move.StartKeepMove(new Vector3(1, 0, 0), FlipPage);
            move.StopKeepMove();
        }
    }

    void NextPage()
    {
        // With checkpointCount equal to twice checkpointCountByPage, this limit is 2 - 1 = 1, so
        // only pages 0 and 1 exist.
        if (pageIndex < checkpointCount / GameDefine.checkpointCountByPage - 1)
        {
            move.StartKeepMove(new Vector3(-1, 0, 0), FlipPage);
            move.StopKeepMove();
        }
    }

    /// <summary>
    /// 翻页开始时填好翻进来的页：flipDirection为true是下一页，false是上一页
    /// </summary>
    void FlipPage(bool flipDirection)
    {
        pageIndex += flipDirection ? 1 : -1;
        // The index is updated before filling. (Index + 1) % 2 picks the other of the two pages,
        // the one coming into view.
        ShowPage(move.page[(move.Index + 1) % 2], pageIndex);
    }

    void ShowPage(Transform page, int index)
    {
        List<int> starList = GameSave.Instance.StarUnlockList;
        for (int i = 0; i < GameDefine.checkpointCountByPage; i++)
        {
            // Ids are 1-based and continuous across pages. With 6 per page, page 1 slot 0 gives id
            // 7 and target 70.
            int id = index * GameDefine.checkpointCountByPage + i + 1;
            Transform item = page.GetChild(i);
            Checkpoint checkpoint = item.GetComponent<Checkpoint>();
            checkpoint.id = id;
            checkpoint.score = id * scoreByCheckpoint;
            checkpoint.SetUI(this);

            // A checkpoint is unlocked when its id is no greater than PassValue, and both the lock
            // and unlock nodes show the id.
            bool unlock = id <= GameSave.Instance.PassValue;
            item.Find("Unlock").gameObject.SetActive(unlock);
            item.Find("Unlock/Text").GetComponent<Text>().text = id.ToString();
            item.Find("Lock").gameObject.SetActive(!unlock);
            item.Find("Lock/Text").GetComponent<Text>().text = id.ToString();
            item.Find("Star").gameObject.SetActive(starList.Contains(id));
        }
        for (int i = 0; i < fit.PageSpot.childCount; i++)
        {
            // Lights only the dot whose index equals the shown page.
            fit.PageSpot.GetChild(i).Find("Light").gameObject.SetActive(i == index);
        }
    }

    /// <summary>
    /// 开始关卡：关卡id、目标积分、难度等级
    /// </summary>
    public void GoStart(int id, int score, int level)
    {
        if (onGoStart != null)
        {
            onGoStart(id, score, level);
            onGoStart = null;
        }
    }
}
