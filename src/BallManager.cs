/*
 * Keeps every ball object for one game: the balls on the board, the preview row of upcoming balls
 * under nextBallNode, and a pool of hidden balls for reuse. Other game code registers one-shot
 * callbacks through the Set methods. The public methods mostly only raise a pending flag, and
 * Update later clears the flag and fires the matching callback. Moving a ball is spread over
 * frames along GridManager.routeList and finishes by firing the stop and event callbacks. Board
 * placement is written into GridManager.BallByGrid, so this class and GridManager must stay in
 * step on which grid holds which ball.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 球管理者
/// </summary>
class BallManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so Instance is null until this component has woken.
    /// </summary>
    private static BallManager instance;
    private GameEvent goMoveBall;         //回调：读档完成，等待移动球
    private GameEvent goAddObstacle;      //回调：添加障碍物
    private GameEvent goRemoveBallByAdd;  //回调：添加障碍物后检查消除
    private GameEvent goEvent;            //回调：移动或交换球完成
    /// <summary>
    /// Unlike the four callbacks above, goStop is neither cleared after it runs nor reset by Init.
    /// </summary>
    private GameEvent<bool> goStop;       //回调：暂停按钮是否可用

    /// <summary>
    /// 球实例
    /// </summary>
    private GameObject ball;
    /// <summary>
    /// 球的图片，按类型
    /// </summary>
    public Sprite[] ballType;
    /// <summary>
    /// 下一次的三个球的节点
    /// </summary>
    public Transform nextBallNode;

    /// <summary>
    /// 是否只检查选中的格子（移动后）
    /// </summary>
    public bool IsMoveRemove;
    /// <summary>
    /// 是否可以点击格子
    /// </summary>
    public bool isClick;
    /// <summary>
    /// 是否可以返回暂停
    /// </summary>
    public bool isQuit;
    /// <summary>
    /// 选中的球
    /// </summary>
    public GameObject selectBall;
    /// <summary>
    /// 交换的球
    /// </summary>
    public GameObject changeBall;
    /// <summary>
    /// 地图上的球列表
    /// </summary>
    public List<GameObject> UseBallList = new List<GameObject>();
    /// <summary>
    /// 丢弃的球列表
    /// </summary>
    public List<GameObject> DiscardBallList = new List<GameObject>();
    /// <summary>
    /// 下一次的三个球列表
    /// </summary>
    public List<GameObject> randomBallList = new List<GameObject>();

    /// <summary>
    /// Update clears each flag just before firing its callback, and its else-if chain fires at most
    /// one per frame. If isAddObstacle and isRemoveBallByAdd are both set, the obstacle callback
    /// runs this frame and the removal check waits for the next.
    /// </summary>
    private bool isMoveBall = false;         //等待：读档完成
    private bool isAddObstacle = false;      //等待：添加障碍物
    private bool isRemoveBallByAdd = false;  //等待：添加障碍物后检查消除
    private bool isEvent = false;            //等待：交换球完成

    /// <summary>
    /// While true, Update only advances the move, so every pending flag above waits until the ball
    /// arrives.
    /// </summary>
    private bool isMove = false;             //球正在移动
    private GameObject moveBall;             //正在移动的球
    private List<Transform> movePath = new List<Transform>(); //移动路线
    private int moveIndex = 0;               //当前走到第几格
    private Vector3 moveFrom;                //这一格的起点
    private float moveStartTime = 0f;        //这一格开始的时间
    /// <summary>
    /// A route of 4 cells takes at least 0.2 s. Each cell also ends on its own frame, so the total
    /// is slightly longer.
    /// </summary>
    private const float moveTime = 0.05f;    //走一格的时间

    private BallManager() { }

    public static BallManager Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
        // The "Ball" child is only a template that CreateNewBall clones. Without it, .gameObject
        // throws here.
        ball = transform.Find("Ball").gameObject;
    }

    /// <summary>
    /// 回调都在Update里执行，不在发起的方法里执行
    /// </summary>
    private void Update()
    {
        // Priority order: an active move, then swap done, then add obstacle, then removal check
        // after adding, then load done.
        if (isMove)
        {
            MoveBall();
        }
        else if (isEvent)
        {
            isEvent = false;
            // The swap path re-enables pause here. A path move does it at the end of MoveBall.
            GoStop(true);
            GoEvent();
        }
        else if (isAddObstacle)
        {
            isAddObstacle = false;
            GoAddObstacle();
        }
        else if (isRemoveBallByAdd)
        {
            isRemoveBallByAdd = false;
            GoRemoveBallByAdd();
        }
        else if (isMoveBall)
        {
            isMoveBall = false;
            GoMoveBall();
        }
    }

    /// <summary>
    /// 设置默认方法：读档完成
    /// </summary>
    public void SetMoveBall(GameEvent moveBall)
    {
        // Each setter replaces whatever callback of that kind was still waiting, so only one of
        // each can be pending.
        goMoveBall = moveBall;
    }
    /// <summary>
    /// 设置默认方法：添加障碍物
    /// </summary>
    public void SetAddObstacle(GameEvent addObstacle)
    {
        goAddObstacle = addObstacle;
    }
    /// <summary>
    /// 设置默认方法：添加障碍物后检查消除
    /// </summary>
    public void SetRemoveBallByAdd(GameEvent removeBallByAdd)
    {
        goRemoveBallByAdd = removeBallByAdd;
    }
    /// <summary>
    /// 设置默认方法：移动或交换球完成
    /// </summary>
    public void SetEvent(GameEvent next)
    {
        goEvent = next;
    }
    /// <summary>
    /// 设置默认方法：暂停按钮是否可用（一直保留）
    /// </summary>
    public void SetStop(GameEvent<bool> stop)
    {
        goStop = stop;
    }

    // 回调先清空再执行，这样回调里重新设置的同一个回调不会被清掉

    /// <summary>
    /// 执行读档完成
    /// </summary>
    private void GoMoveBall()
    {
        if (goMoveBall != null)
        {
            GameEvent e = goMoveBall;
            goMoveBall = null;
            e();
        }
    }
    /// <summary>
    /// 执行添加障碍物
    /// </summary>
    private void GoAddObstacle()
    {
        if (goAddObstacle != null)
        {
            GameEvent e = goAddObstacle;
            goAddObstacle = null;
            e();
        }
    }
    /// <summary>
    /// 执行添加障碍物后检查消除
    /// </summary>
    private void GoRemoveBallByAdd()
    {
        if (goRemoveBallByAdd != null)
        {
            GameEvent e = goRemoveBallByAdd;
            goRemoveBallByAdd = null;
            e();
        }
    }
    /// <summary>
    /// 执行移动或交换球完成
    /// </summary>
    private void GoEvent()
    {
        if (goEvent != null)
        {
            GameEvent e = goEvent;
            goEvent = null;
            e();
        }
    }
    /// <summary>
    /// 执行暂停按钮是否可用
    /// </summary>
    private void GoStop(bool stop)
    {
        if (goStop != null)
        {
            // Runs right away rather than through a flag. BallToMap and ChangeBallPosition use
            // this to disable pause before any frame passes.
            goStop(stop);
        }
    }

    /// <summary>
    /// 每局游戏开始：初始化
    /// </summary>
    public void Init()
    {
        // Board and preview balls go back into the pool. DiscardBallList itself is kept, so
        // objects are reused across games. The lists are cleared after each loop, because removing
        // items during a foreach would throw.
        foreach (var item in UseBallList)
        {
            RecycleBall(item);
        }
        UseBallList.Clear();
        foreach (var item in randomBallList)
        {
            RecycleBall(item);
        }
        randomBallList.Clear();

        selectBall = null;
        changeBall = null;

        isMoveBall = false;
        isAddObstacle = false;
        isRemoveBallByAdd = false;
        isEvent = false;
        goMoveBall = null;
        goAddObstacle = null;
        goRemoveBallByAdd = null;
        goEvent = null;

        // A move in progress is dropped without firing goStop or goEvent.
        isMove = false;
        moveBall = null;
        movePath.Clear();
    }

    /// <summary>
    /// 绘制下一次的三个球
    /// </summary>
    /// <param name="isAdd">false：游戏开始，之后添加障碍物</param>
    public void CreateBall(bool isAdd)
    {
        for (int i = 0; i < GameDefine.obstacleCount; i++)
        {
            // Random.Range with ints excludes its upper bound, so types run from 0 to
            // obstacleTypeCount - 1. Balls are appended, not replacing the list.
            randomBallList.Add(CreateNextBall(UnityEngine.Random.Range(0, GameDefine.obstacleTypeCount)));
        }
        if (!isAdd)
        {
            // Only the start-of-game call queues the add-obstacle callback. Refills from
            // BallListToMap pass true.
            isAddObstacle = true;
        }
    }

    /// <summary>
    /// 把下一次的三个球放到随机的格子上
    /// </summary>
    public void BallListToMap()
    {
        List<GameObject> randomGridList = GridManager.Instance.randomGridList;
        // The loop stops at the shorter list, pairing preview ball i with chosen grid i.
        for (int i = 0; i < randomBallList.Count && i < randomGridList.Count; i++)
        {
            PutBall(randomBallList[i], randomGridList[i]);
            // Only BallByGrid is updated here. The occupied and free grid lists are not changed,
            // unlike in CreateLoadBall.
            GridManager.Instance.BallByGrid[randomGridList[i]] = randomBallList[i];
            UseBallList.Add(randomBallList[i]);
        }
        randomBallList.Clear();
        // Refills the preview with isAdd true, so no obstacle callback is queued, and then queues
        // the removal check for the newly placed balls.
        CreateBall(true);
        isRemoveBallByAdd = true;
    }

    /// <summary>
    /// 沿路线把选中的球移动到选中的格子
    /// </summary>
    public void BallToMap()
    {
        // Requires selectBall to be set. The ball to move is copied so that selectBall can be
        // cleared on arrival.
        moveBall = selectBall;
        moveBall.GetComponent<BasicTween>().Clear();
        isQuit = false;
        GoStop(false);
        PropManager.Instance.SetPauseNode(false);

        movePath.Clear();
        foreach (var item in GridManager.Instance.routeList)
        {
            movePath.Add(item.transform);
        }
        // With an empty route, the ball slides straight to the selected grid in a single step.
        if (movePath.Count == 0)
        {
            movePath.Add(GridManager.Instance.selectGrid.transform);
        }
        moveIndex = 0;
        // The first step starts from wherever the ball is now, at the current time.
        moveFrom = moveBall.transform.position;
        moveStartTime = Time.time;
        isMove = true;
    }

    /// <summary>
    /// 一格一格移动球，到达后执行回调
    /// </summary>
    private void MoveBall()
    {
        Transform target = movePath[moveIndex];
        // t is the fraction of the current cell done. For example, 0.03 s into a cell gives t =
        // 0.6, so the ball is drawn 60% of the way there.
        float t = (Time.time - moveStartTime) / moveTime;
        if (t < 1f)
        {
            moveBall.transform.position = Vector3.Lerp(moveFrom, target.position, t);
            return;
        }
        // Once t reaches 1 the ball snaps to the cell. Time past the end is dropped, and the next
        // cell starts from this frame's time.
        moveBall.transform.position = target.position;
        moveIndex++;
        if (moveIndex < movePath.Count)
        {
            moveFrom = target.position;
            moveStartTime = Time.time;
            return;
        }
        // Move state is cleared before the callbacks, so a callback that starts a new move is not
        // overwritten.
        isMove = false;
        moveBall = null;
        movePath.Clear();
        GoStop(true);
        // Cleared before GoEvent, so the callback already sees no selection. This callback fires
        // directly, not through isEvent.
        selectBall = null;
        GoEvent();
    }

    /// <summary>
    /// 交换选中的球和交换的球
    /// </summary>
    public void ChangeBallPosition()
    {
        // Requires selectBall, changeBall and GridManager's selectGrid and changeGrid to be set.
        // The swap is instant, with no path movement.
        isQuit = false;
        GoStop(false);

        GameObject selectGrid = GridManager.Instance.selectGrid;
        GameObject changeGrid = GridManager.Instance.changeGrid;
        GridManager.Instance.BallByGrid[selectGrid] = changeBall;
        GridManager.Instance.BallByGrid[changeGrid] = selectBall;
        selectBall.GetComponent<BasicTween>().Clear();
        changeBall.GetComponent<BasicTween>().Clear();
        selectBall.transform.position = changeGrid.transform.position;
        changeBall.transform.position = selectGrid.transform.position;

        // A free swap is used up once. Otherwise GameDefine.changeBallGold is taken from the saved
        // gold.
        if (GameSave.Instance.IsChangePropFree)
        {
            GameSave.Instance.IsChangePropFree = false;
        }
        else
        {
            GameSave.Instance.Gold -= GameDefine.changeBallGold;
        }

        selectBall = null;
        changeBall = null;
        // The stop(true) and event callbacks fire on the next Update, not inside this call.
        isEvent = true;
    }

    /// <summary>
    /// 读档：把保存的球放回地图和下一次的三个球
    /// </summary>
    public void CreateLoadBall()
    {
        List<int> map = GameSave.Instance.SaveMap;
        // SaveMap is the board in row order, and a negative entry means an empty grid. With 9
        // columns, index 20 becomes x = 20 % 9 = 2 and y = 20 / 9 = 2.
        for (int i = 0; i < map.Count; i++)
        {
            if (map[i] < 0)
            {
                continue;
            }
            GameObject grid = GridManager.Instance.GetGridArray(i % GameDefine.mapColumnCount, i / GameDefine.mapColumnCount);
            GameObject go = CreateNewBall(map[i]);
            PutBall(go, grid);
            GridManager.Instance.BallByGrid[grid] = go;
            GridManager.Instance.NoOccupyGridList.Remove(grid);
            GridManager.Instance.OccupyGridList.Add(grid);
            UseBallList.Add(go);
        }

        // Saved preview types are appended after any balls already in the list. Init empties the
        // list first.
        List<int> next = GameSave.Instance.SaveBall;
        for (int i = 0; i < next.Count; i++)
        {
            randomBallList.Add(CreateNextBall(next[i]));
        }
    }

    /// <summary>
    /// 读档完成后执行回调
    /// </summary>
    public void Loading()
    {
        // Load done has the lowest priority in Update, so it waits behind any move or other
        // pending flag.
        isMoveBall = true;
    }

    /// <summary>
    /// 拿一个球：先从丢弃列表里拿
    /// </summary>
    private GameObject CreateNewBall(int type)
    {
        GameObject go = null;
        // Pooled balls are taken from the front of the discard list. A pooled ball keeps its old
        // parent until PutBall or CreateNextBall reparents it.
        if (DiscardBallList.Count > 0)
        {
            go = DiscardBallList[0];
            DiscardBallList.RemoveAt(0);
        }
        else
        {
            go = Instantiate(ball, transform);
        }
        go.SetActive(true);
        go.GetComponent<Ball>().BallType = type;
        // type indexes ballType directly, so a type outside the sprite array throws here.
        go.GetComponent<Image>().sprite = ballType[type];
        return go;
    }

    /// <summary>
    /// 拿一个球放到下一次的三个球节点
    /// </summary>
    private GameObject CreateNextBall(int type)
    {
        GameObject go = CreateNewBall(type);
        // Passing false keeps the local values rather than the world position. Moving the ball to
        // the last child makes the preview order follow randomBallList.
        go.transform.SetParent(nextBallNode, false);
        go.transform.SetAsLastSibling();
        return go;
    }

    /// <summary>
    /// 把球放到格子上
    /// </summary>
    private void PutBall(GameObject go, GameObject grid)
    {
        go.transform.SetParent(transform, false);
        // The world position is set after reparenting, so the ball lands exactly on the grid
        // whatever the new parent's offset.
        go.transform.position = grid.transform.position;
    }

    /// <summary>
    /// 回收球
    /// </summary>
    private void RecycleBall(GameObject go)
    {
        // The ball is not removed from UseBallList or randomBallList here. Callers clear those
        // lists themselves.
        go.SetActive(false);
        go.GetComponent<BasicTween>().Clear();
        DiscardBallList.Add(go);
    }
}
