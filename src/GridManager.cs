/*
 * Keeps the board of grid cells for a line-removal ball game: it builds and pools cell objects,
 * tracks which cells hold a ball, finds lines of same-type balls around a placed ball, and plays
 * their removal one ball at a time. Other components register callbacks through the Set* methods.
 * Callers run RemoveBall for a placed ball, then RemoveBallList, which either starts removal
 * through RemoveBallPosition or fires the move, obstacle, swap or game-over callback. Update
 * drains the removal queue and adds score per ball, and the last ball triggers PassThrough, which
 * decides a win, a prop unlock or the next turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 格子管理者
/// </summary>
class GridManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so Instance returns null until this component has woken.
    /// </summary>
    private static GridManager instance;
    /// <summary>
    /// goAddObstacle, goMoveBall, goGameOver, goRemoveChangBall and goMapEmpty are one-shot: each
    /// Go* wrapper clears its field after invoking it, so the owner must register them again before
    /// the next use.
    /// </summary>
    private GameEvent goAddObstacle;    //回调：添加障碍物
    private GameEvent goMoveBall;       //回调：绘制等待移动球
    private GameEvent<bool> goGameOver; //回调：游戏结束
    private GameEvent goRemoveChangBall;//回调：处理多出来的球
    private GameEvent goMapEmpty;       //回调：检查地图状况

    /// <summary>
    /// The text and help-tip callbacks are never cleared after firing and can be invoked any number
    /// of times.
    /// </summary>
    private GameEvent<string> goShowText; //回调：显示文本提示
    private GameEvent goHideText;         //回调：隐藏文本提示
    private GameEvent goHelpTips;         //回调：显示新手引导
    private GameEvent goHelpTipsClose;    //回调：隐藏新手引导

    /// <summary>
    /// Like the text callbacks, these two stay set after they fire.
    /// </summary>
    private GameEvent onFreeGoldShake; //回调：检查页面状态，播放免费金币动画 
    private GameEvent<int> onUpdateScore; //回调：更新分数
    /// <summary>
    ///  格子实例
    /// </summary>
    private GameObject grid;
    /// <summary>
    /// 选中的格子
    /// </summary>
    public GameObject selectGrid;
    /// <summary>
    /// 交换的格子
    /// </summary>
    public GameObject changeGrid;
    /// <summary>
    /// 随机移动的格子
    /// </summary>
    private GameObject randomGrid;
    /// <summary>
    /// 随机移动的格子列表
    /// </summary>
    public List<GameObject> randomGridList = new List<GameObject>();
    /// <summary>
    /// 格子或球的类型结合
    /// </summary>
    private int typeCount = 1;
    /// <summary>
    /// 丢弃格子
    /// </summary>
    public List<GameObject> removeGridList = new List<GameObject>();
    /// <summary>
    /// 消除列表
    /// </summary>
    private List<GameObject> readyRemoveList = new List<GameObject>();
    /// <summary>
    /// 障碍物移动路线列表
    /// </summary>
    public List<RoutingObject> routeList = new List<RoutingObject>();
    /// <summary>
    /// 消除的球列表
    /// </summary>
    public List<GameObject> removeList = new List<GameObject>();

    /// <summary>
    /// 所有格子数组
    /// </summary>
    private GameObject[,] GridArray = new GameObject[GameDefine.mapColumnCount, GameDefine.mapRowCount];
    /// <summary>
    /// 正在使用的格子列表
    /// </summary>
    public List<GameObject> UseGridList = new List<GameObject>();
    /// <summary>
    /// 丢弃的格子列表
    /// </summary>
    public List<GameObject> DiscardGridList = new List<GameObject>();
    /// <summary>
    /// 未占用格子列表
    /// </summary>
    public List<GameObject> NoOccupyGridList = new List<GameObject>();
    /// <summary>
    /// 已占用格子列表
    /// </summary>
    public List<GameObject> OccupyGridList = new List<GameObject>();
    /// <summary>
    /// 通过格子查询小球
    /// </summary>
    public Dictionary<GameObject, GameObject> BallByGrid = new Dictionary<GameObject, GameObject>();

    public int difficultyLevel; //难度等级
    private Transform scoreNode; //得分节点

    /// <summary>
    /// startRemoveBall, startTime and removeList together form the timed removal queue that
    /// MoveRemoveBall drains.
    /// </summary>
    private bool startRemoveBall = false;  //开始移除球
    private float startTime = 0f;          //开始移除球的事件
    /// <summary>
    /// score holds points for removals still being animated and is moved into
    /// GameSave.Instance.Score once the queue is empty, while scoreText is the displayed running
    /// total, raised ball by ball.
    /// </summary>
    private int score = 0;                 //本次消除得分
    private int oneBallScore = 0;          //一个球的得分
    private int scoreText = 0;             //总得分
    private int removeCount = 0;           //已消除次数
    /// <summary>
    /// removeCount and shakeLimit both start at 0, so the first removal while startShakeTiming is
    /// on fires the free-gold animation at once.
    /// </summary>
    private int shakeLimit = 0;            //消除概率免费金币动画
    public bool startShakeTiming = false; //开始消除动画免费金币动画
    /// <summary>
    /// model and checkpointScore are cached by RemoveBallList so that GoPassThrough, which takes no
    /// arguments, can pass them on when the last removed ball is released.
    /// </summary>
    private GameModel model;               //游戏模式
    private int checkpointScore = 0;       //关卡目标积分

    private GridManager() { }

    public static GridManager Instance { get { return instance; } }
    /// <summary>
    /// 放入格子Array，然后加入NoOccupyGridList
    /// </summary>
    /// <param name="go"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void SetGridArray(GameObject go, int x, int y)
    {
        // GridArray is indexed [column x, row y]. The cell is listed as free. A BallByGrid key is
        // added only once per object, so pooled cells reused by CreatMap keep their existing
        // entry.
        GridArray[x, y] = go;
        NoOccupyGridList.Add(GridArray[x, y]);
        if (!BallByGrid.ContainsKey(GridArray[x, y]))
        {
            BallByGrid.Add(GridArray[x, y], null);
        }
    }
    /// <summary>
    /// 拿到Array里面的格子
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public GameObject GetGridArray(int x, int y)
    {
        // There is no bounds check, so x must be below mapColumnCount and y below mapRowCount.
        return GridArray[x, y];
    }

    private void Awake()
    {
        instance = this;
        // The child named Grid is the template that CreatMap clones and then hides.
        grid = transform.Find("Grid").gameObject;
    }

    private void Update()
    {
        // Runs every frame so that queued removals keep advancing on their own timer.
        MoveRemoveBall();
    }

    /// <summary>
    /// 设置默认方法
    /// </summary>
    /// <param name="addObstacle">添加障碍物</param>
    /// <param name="moveBall">移动球</param>
    /// <param name="gameOver">游戏结束</param>
    /// <param name="removeChangeBall">处理交换的球</param>
    public void SetEvent(GameEvent addObstacle, GameEvent moveBall, GameEvent<bool> gameOver, GameEvent removeChangeBall)
    {
        // All four are one-shot, so SetEvent has to be called again before each turn that needs
        // them.
        this.goAddObstacle = addObstacle;
        this.goMoveBall = moveBall;
        this.goGameOver = gameOver;
        this.goRemoveChangBall = removeChangeBall;
    }
    /// <summary>
    /// 执行添加障碍物
    /// </summary>
    private void GoAddObstacle()
    {
        if (goAddObstacle != null)
        {
            goAddObstacle();
            // Because the field is cleared after the call, a second GoAddObstacle before the next
            // SetEvent does nothing.
            goAddObstacle = null;
        }
    }
    /// <summary>
    /// 执行小球移动
    /// </summary>
    private void GoMoveBall()
    {
        if (goMoveBall != null)
        {
            goMoveBall();
            goMoveBall = null;
        }
    }
    /// <summary>
    /// 执行游戏结束
    /// </summary>
    /// <param name="isWin"></param>
    private void GoGameOver(bool isWin)
    {
        if (goGameOver != null)
        {
            goGameOver(isWin);
            goGameOver = null;
        }
    }
    /// <summary>
    /// 执行交换球
    /// </summary>
    private void GoRemoveChangeBall()
    {
        if (goRemoveChangBall != null)
        {
            goRemoveChangBall();
            goRemoveChangBall = null;
        }
    }

    /// <summary>
    /// 设置默认方法
    /// </summary>
    /// <param name="freeGoldShake"></param>
    public void SetFreeGoldShake(GameEvent freeGoldShake, int difficultyLevel)
    {
        // This callback is kept for the whole session, and FreeGoldShake may invoke it on every
        // trigger.
        onFreeGoldShake = freeGoldShake;
        this.difficultyLevel = difficultyLevel;
    }
    /// <summary>
    /// 执行检查
    /// </summary>
    private void FreeGoldShake()
    {
        if (onFreeGoldShake != null)
        {
            onFreeGoldShake();
        }
    } 

    /// <summary>
    /// 设置默认方法
    /// </summary>
    /// <param name="mapEmpty"></param>
    public void SetMapEmpty(GameEvent mapEmpty, GameEvent<string> showText, GameEvent hideText, GameEvent helpTips, GameEvent helpTipsClose)
    {
        this.goMapEmpty = mapEmpty;
        this.goShowText = showText;
        this.goHideText = hideText;
        this.goHelpTips = helpTips;
        this.goHelpTipsClose = helpTipsClose;
    }
    /// <summary>
    /// 执行检查
    /// </summary>
    public void GoMapEmpty()
    {
        if (goMapEmpty != null)
        {
            goMapEmpty();
            goMapEmpty = null;
        }
    }
    /// <summary>
    /// 执行显示文本
    /// </summary>
    public void GoShowText(string str)
    {
        if (goShowText != null)
        {
            goShowText(str);
        }
    }
    /// <summary>
    /// 执行隐藏文本
    /// </summary>
    public void GoHideText()
    {
        if (goHideText != null)
        {
            goHideText();
        }
    }
    /// <summary>
    /// 执行显示新手引导
    /// </summary>
    public void GoHelpTips()
    {
        if (goHelpTips != null)
        {
            goHelpTips();
        }
    }
    /// <summary>
    /// 执行关闭新手引导
    /// </summary>
    public void GoHelpTipsClose()
    {
        if (goHelpTipsClose != null)
        {
            goHelpTipsClose();
        }
    }

    /// <summary>
    /// 设置默认方法
    /// </summary>
    /// <param name="updateScore"></param>
    public void SetUpdateScore(GameEvent<int> updateScore) 
    {
        onUpdateScore = updateScore;
    }
    /// <summary>
    /// 执行更新
    /// </summary>
    public void GoUpdateScore(int score) 
    {
        // Stores the value as the displayed total before notifying, so later AddScore calls add on
        // top of it.
        scoreText = score;
        if (onUpdateScore != null)
        { 
            onUpdateScore(score);
        }
    }

    /// <summary>
    /// 每局游戏开始：初始化
    /// </summary>
    public void Init()
    {
        // Returns every active cell to the discard pool, hidden, so that CreatMap can reuse them
        // instead of instantiating new ones.
        foreach (var item in UseGridList)
        {
            item.SetActive(false);
            DiscardGridList.Add(item);
        }
        UseGridList.Clear();

        foreach (var item in OccupyGridList)
        {
            // Only occupied cells can map to a ball, so resetting their BallByGrid entries empties
            // the map. The ball objects themselves are not touched here.
            BallByGrid[item] = null;
        }
        OccupyGridList.Clear();
        // NoOccupyGridList has to be empty before CreatMap runs, because CreatMap adds every cell
        // to it again.
        NoOccupyGridList.Clear();
        RoundInit();

        this.scoreText = 0;
    }
    /// <summary>
    /// 一次回合：初始化
    /// </summary>
    public void RoundInit()
    {
        selectGrid = null;
        changeGrid = null;

        readyRemoveList.Clear();
        removeGridList.Clear();
        routeList.Clear();
    }
    /// <summary>
    /// 创建地图
    /// </summary>
    public void CreatMap()
    {
        // Fills the board row by row. Pooled cells are taken first, and a new copy of the template
        // is made only when the pool runs out.
        for (int y = 0; y < GameDefine.mapRowCount; y++)
        {
            for (int x = 0; x < GameDefine.mapColumnCount; x++)
            {
                GameObject go = null;
                if (DiscardGridList.Count > 0)
                {
                    go = DiscardGridList[0];
                    DiscardGridList.Remove(go);
                    UseGridList.Add(go);
                }
                else
                {
                    go = Instantiate(grid, transform);
                    UseGridList.Add(go);
                }
                go.SetActive(true);
                // Each cell's Grid component learns its own coordinates, and the cell's name shows
                // them as "x , y".
                go.GetComponent<Grid>().x = x;
                go.GetComponent<Grid>().y = y;
                go.name = x + " , " + y;
                SetGridArray(go, x, y);
            }
        }
        // The template is hidden so that it never shows as an extra cell.
        grid.SetActive(false);
    }
    /// <summary>
    /// 绘制下一次的三个球
    /// </summary>
    public void CreateMoveGrid()
    {
        // Reserves obstacleCount random free cells by moving them into OccupyGridList before any
        // ball is placed, so the same cell is never picked twice.
        randomGrid = null;
        randomGridList.Clear();

        for (int i = 0; i < GameDefine.obstacleCount; i++)
        {
            randomGridList.Add(RandomGrid());
        }
    }
    /// <summary>
    /// 随机生格子
    /// </summary>
    private GameObject RandomGrid()
    {
        // Random.Range with int arguments excludes the upper bound, so every index of the free
        // list can come up. The list must hold at least one cell.
        int index = UnityEngine.Random.Range(0, NoOccupyGridList.Count);
        GameObject go = NoOccupyGridList[index];
        OccupyGridList.Add(go);
        NoOccupyGridList.Remove(go);
        return go;
    }
    /// <summary>
    /// 移除球
    /// </summary>
    /// <param name="center_x">球的位置</param>
    /// <param name="center_y"></param>
    /// <param name="ballType">球的类型</param>
    public void RemoveBall(int center_x, int center_y, int ballType)
    {
        // Each of the four lines seeds readyRemoveList with the placed ball's cell, and typeCount
        // starts at 1 for it. The two walks along the line add contiguous matching cells, and
        // AddRemoveBall keeps the line only if the total reaches removeBallCount. Example: a ball
        // placed at x=3, with the same type at x=1, 2, 4 and 5, x=0 empty and x=6 holding another
        // type, gives typeCount 5 for the horizontal line.
        readyRemoveList.Add(GetGridArray(center_x, center_y));
        ErgodicNegative_X(center_x, center_y, ballType); //判断X轴左边是否有足够的相同类型
        ErgodicJust_X(center_x, center_y, ballType);     //判断X轴右边是否有足够的相同类型
        AddRemoveBall();

        readyRemoveList.Add(GetGridArray(center_x, center_y));
        ErgodicNegative_Y(center_x, center_y, ballType); //判断Y轴上边是否有足够的相同类型
        ErgodicJust_Y(center_x, center_y, ballType);     //判断Y轴下边是否有足够的相同类型
        AddRemoveBall();//X轴和Y轴判断结束，清除计数值和列表

        readyRemoveList.Add(GetGridArray(center_x, center_y));
        ErgodicLeftUp(center_x, center_y, ballType);   //判断左上方是否有足够的相同类型
        ErgodicRightDown(center_x, center_y, ballType);//判断右下方是否有足够的相同类型
        AddRemoveBall();

        readyRemoveList.Add(GetGridArray(center_x, center_y));
        ErgodicLeftDown(center_x, center_y, ballType); //判断左下方是否有足够的相同类型
        ErgodicRightUp(center_x, center_y, ballType);  //判断右上方是否有足够的相同类型
        AddRemoveBall();//左上到右下，左下到右上判断结束，清除计数值和列表
    }
    /// <summary>
    /// X轴负方向的相同类型数量
    /// </summary>
    /// <param name="start_x">小球初始位置</param>
    /// <param name="start_y"></param>
    /// <param name="ballType">小球类型</param>
    private void ErgodicNegative_X(int start_x, int start_y, int ballType)
    {
        // Steps outward from the neighbour and stops at the board edge, at the first empty cell or
        // at the first ball of another type, so only an unbroken run counts. The other seven walks
        // differ only in direction.
        for (int i = start_x - 1; i >= 0; i--)
        {
            GameObject currentGo = GetGridArray(i, start_y);
            GameObject currentBall = BallByGrid[currentGo];
            if (currentBall != null)
            {
                if (ballType == currentBall.GetComponent<Ball>().BallType)
                {
                    typeCount++;
                    readyRemoveList.Add(currentGo);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// X轴正方向的相同类型数量
    /// </summary>
    private void ErgodicJust_X(int start_x, int start_y, int ballType)
    {
        for (int i = start_x + 1; i < GameDefine.mapColumnCount; i++)
        {
            GameObject currentGo = GetGridArray(i, start_y);
            GameObject currentBall = BallByGrid[currentGo];
            if (currentBall != null)
            {
                if (ballType == currentBall.GetComponent<Ball>().BallType)
                {
                    typeCount++;
                    readyRemoveList.Add(currentGo);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// Y轴负方向的相同类型数量
    /// </summary>
    private void ErgodicNegative_Y(int start_x, int start_y, int ballType)
    {
        for (int i = start_y - 1; i >= 0; i--)
        {
            GameObject currentGo = GetGridArray(start_x, i);
            GameObject currentBall = BallByGrid[currentGo];
            if (currentBall != null)
            {
                if (ballType == currentBall.GetComponent<Ball>().BallType)
                {
                    typeCount++;
                    readyRemoveList.Add(currentGo);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// Y轴正方向的相同类型数量
    /// </summary>
    private void ErgodicJust_Y(int start_x, int start_y, int ballType)
    {
        for (int i = start_y + 1; i < GameDefine.mapRowCount; i++)
        {
            GameObject currentGo = GetGridArray(start_x, i);
            GameObject currentBall = BallByGrid[currentGo];
            if (currentBall != null)
            {
                if (ballType == currentBall.GetComponent<Ball>().BallType)
                {
                    typeCount++;
                    readyRemoveList.Add(currentGo);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// 左上方向
    /// </summary>
    private void ErgodicLeftUp(int start_x, int start_y, int ballType)
    {
        int temp_X = 0;
        int temp_Y = 0;

        temp_X = start_x - 1;
        temp_Y = start_y - 1;
        // Both coordinates change together, so a diagonal walk ends at whichever edge it reaches
        // first.
        for (; temp_X >= 0 && temp_Y >= 0; temp_X--, temp_Y--)
        {
            GameObject currentGo = GetGridArray(temp_X, temp_Y);
            GameObject currentBall = BallByGrid[currentGo];
            if (currentBall != null)
            {
                if (ballType == currentBall.GetComponent<Ball>().BallType)
                {
                    typeCount++;
                    readyRemoveList.Add(currentGo);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// 左下方向
    /// </summary>
    private void ErgodicLeftDown(int start_x, int start_y, int ballType)
    {
        int temp_X = 0;
        int temp_Y = 0;

        temp_X = start_x - 1;
        temp_Y = start_y + 1;
        for (; temp_X >= 0 && temp_Y < GameDefine.mapRowCount; temp_X--, temp_Y++)
        {
            GameObject currentGo = GetGridArray(temp_X, temp_Y);
            GameObject currentBall = BallByGrid[currentGo];
            if (currentBall != null)
            {
                if (ballType == currentBall.GetComponent<Ball>().BallType)
                {
                    typeCount++;
                    readyRemoveList.Add(currentGo);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// 右上方向
    /// </summary>
    private void ErgodicRightUp(int start_x, int start_y, int ballType)
    {
        int temp_X = 0;
        int temp_Y = 0;

        temp_X = start_x + 1;
        temp_Y = start_y - 1;
        for (; temp_X < GameDefine.mapColumnCount && temp_Y >= 0; temp_X++, temp_Y--)
        {
            GameObject currentGo = GetGridArray(temp_X, temp_Y);
            GameObject currentBall = BallByGrid[currentGo];
            if (currentBall != null)
            {
                if (ballType == currentBall.GetComponent<Ball>().BallType)
                {
                    typeCount++;
                    readyRemoveList.Add(currentGo);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// 右下方向
    /// </summary>
    private void ErgodicRightDown(int start_x, int start_y, int ballType)
    {
        int temp_X = 0;
        int temp_Y = 0;

        temp_X = start_x + 1;
        temp_Y = start_y + 1;
        for (; temp_X < GameDefine.mapColumnCount && temp_Y < GameDefine.mapRowCount; temp_X++, temp_Y++)
        {
            GameObject currentGo = GetGridArray(temp_X, temp_Y);
            GameObject currentBall = BallByGrid[currentGo];
            if (currentBall != null)
            {
                if (ballType == currentBall.GetComponent<Ball>().BallType)
                {
                    typeCount++;
                    readyRemoveList.Add(currentGo);
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// 添加要消除的球列表
    /// </summary>
    private bool AddRemoveBall()
    {
        bool isRemove = false;
        // The placed cell appears in all four lines, so the Contains check keeps removeGridList
        // free of duplicates when more than one line qualifies.
        if (typeCount >= GameDefine.removeBallCount)
        {
            isRemove = true;
            foreach (var item in readyRemoveList)
            {
                if (!removeGridList.Contains(item))
                {
                    removeGridList.Add(item);
                }
            }
        }
        // typeCount is reset to 1 and the candidates are cleared whether or not the line
        // qualified, ready for the next line.
        typeCount = 1;
        readyRemoveList.Clear();
        return isRemove;
    }
    /// <summary>
    /// 判断小球是否移除
    /// </summary>
    public void RemoveBallList(GameModel model, int checkpointScore)
    {
        // Cached for GoPassThrough, which runs later when the last removed ball is released.
        this.model = model;
        this.checkpointScore = checkpointScore;
        //有可消除的球
        if (removeGridList.Count != 0)
        {
            //判断是否交换的背景
            if (changeGrid != null)
            {
                // While a swap is in progress, the result goes to the swap callback instead of
                // starting removal here.
                GoRemoveChangeBall();
            }
            else
            {
                RemoveBallPosition();
            }
        }
        //没有
        else
        {
            //消除任意
            if (BallManager.Instance.IsMoveRemove)
            {
                GameOver();
            }
            //绘制
            else if (NoOccupyGridList.Count > 0)
            {
                GoMoveBall();
            }
            else
            {
                GameOver();
            }
        }
    }
    /// <summary>
    /// 移除交换球时被消除的球
    /// </summary>
    /// <param name="model"></param>
    /// <param name="checkpointScore"></param>
    public void RemoveChangeBallList(GameModel model, int checkpointScore)
    {
        //有可消除的球
        if (removeGridList.Count != 0)
        {
            // Unlike RemoveBallList, this path ignores changeGrid and goes straight to removal.
            RemoveBallPosition();
        }
        //没有
        else
        {
            GoMoveBall();
        }
    }
    /// <summary>
    /// 删除指定球
    /// </summary>
    public void RemoveOneBall(GameObject grid)
    {
        // Returns the ball to BallManager's pool, stops its tween and frees the cell. The cell
        // must hold a ball, because every step reads BallByGrid[grid].
        BallManager.Instance.UseBallList.Remove(BallByGrid[grid]);
        BallManager.Instance.DiscardBallList.Add(BallByGrid[grid]);
        BallByGrid[grid].SetActive(false);
        BallByGrid[grid].GetComponent<BasicTween>().Clear();
        BallByGrid[grid] = null;
        NoOccupyGridList.Add(grid);
        OccupyGridList.Remove(grid);
    }
    /// <summary>
    /// 游戏结束判定
    /// </summary>
    private void GameOver()
    {
        // A pending swap goes to the swap callback first. Otherwise the game is lost when fewer
        // than gameOverGridCount cells are free, and obstacles are added when enough room remains.
        if (changeGrid != null)
        {
            GoRemoveChangeBall();
        }
        else
        {
            if (NoOccupyGridList.Count < GameDefine.gameOverGridCount)
            {
                GoGameOver(false);
            }
            else
            {
                GoAddObstacle();
            }
        }
    }
    /// <summary>
    /// 保存
    /// </summary>
    public void Save(int level)
    {
        // Stores the board row by row with x varying fastest, so cell (x, y) sits at index y *
        // mapColumnCount + x and an empty cell is stored as -1. The upcoming balls are then stored
        // by type in their list order.
        List<int> map = new List<int>();
        for (int y = 0; y < GameDefine.mapRowCount; y++)
        {
            for (int x = 0; x < GameDefine.mapColumnCount; x++)
            {
                if (BallByGrid[GetGridArray(x, y)] != null)
                {
                    map.Add(BallByGrid[GetGridArray(x, y)].GetComponent<Ball>().BallType);
                }
                else
                {
                    map.Add(-1);
                }
            }
        }
        GameSave.Instance.SaveMap = map;

        List<int> ball = new List<int>();
        for (int i = 0; i < BallManager.Instance.randomBallList.Count; i++)
        {
            ball.Add(BallManager.Instance.randomBallList[i].GetComponent<Ball>().BallType);
        }
        GameSave.Instance.SaveBall = ball;
        // Saves the score already committed to GameSave. Points from a removal that is still
        // animating are added only when MoveRemoveBall empties its queue.
        GameSave.Instance.SaveScore = GameSave.Instance.Score;
        GameSave.Instance.SaveLevel = level;
    }

    /// <summary>
    /// 关卡通关判定
    /// </summary>
    private void PassThrough(GameModel model, int checkpointScore, int score)
    {
        Debug.Log("当前得分: " + score);
        // In Checkpoint mode, reaching checkpointScore wins. Otherwise play continues, and in the
        // other modes only after the prop unlock check: the move callback fires when any cell is
        // occupied, and the obstacle callback fires on an empty board.
        if (model == GameModel.Checkpoint)
        {
            Debug.Log("当前关卡目标积分: " + checkpointScore);
            if (score >= checkpointScore)
            {
                GoGameOver(true);
            }
            else
            {
                if (OccupyGridList.Count > 0)
                {
                    GoMoveBall();
                }
                else
                {
                    GoAddObstacle();
                }
            }
        }
        else
        {
            JudgePropUnlock(score);

            if (OccupyGridList.Count > 0)
            {
                GoMoveBall();
            }
            else
            {
                GoAddObstacle();
            }
        }
    }

    private void GoPassThrough()
    {
        PassThrough(model, checkpointScore, GameSave.Instance.Score);
    }

    public void SetScoreNode(Transform t)
    {
        scoreNode = t;
    }

    public void RemoveBallPosition()
    {
        // Moves the found cells onto the animation queue and clears removeGridList for the next
        // check. Scoring uses the number of cells: for 6 cells, GetScore gives (6-5+1)*2*6 = 24
        // and each ball shows (6-5+1)*2 = 4, so the six per-ball additions also sum to 24.
        removeList.AddRange(removeGridList);
        int count = removeGridList.Count;
        removeGridList.Clear();
        score += GetScore(count);
        oneBallScore = GetOneBallScore(count);

        // Starting the queue here lets Update release one ball every 0.1 s.
        startTime = Time.time;
        startRemoveBall = true;

        IsShakeByFree();
        // Each removal event adds one gold, however many balls it clears.
        GameSave.Instance.Gold++;
    }
    /// <summary>
    /// 一个一个消除球位置
    /// </summary>
    private void MoveRemoveBall()
    {
        if (startRemoveBall)
        {
            if (removeList.Count != 0)
            {
                // Releases the head of the queue once more than 0.1 s has passed since the last
                // release, so the balls leave one by one.
                if (Time.time - startTime > 0.1f)
                {
                    startTime = Time.time;
                    GameObject grid = removeList[0];

                    GameObject ball = BallByGrid[removeList[0]];
                    Ball b = ball.GetComponent<Ball>();
                    // Each ball reports back through AddScore. Only the last ball also gets
                    // GoPassThrough, so the turn result is decided once per removal.
                    b.SetAddScore(AddScore);
                    b.StartMove(grid);
                    if (removeList.Count == 1)
                    {
                        b.isLastBall = true;
                        b.SetRemoveGoNext(GoPassThrough);
                    }
                    removeList.RemoveAt(0);
                }
            }
            else
            {
                // Once the queue is empty, the pending score is committed to GameSave and reset
                // for the next removal.
                startRemoveBall = false;
                GameSave.Instance.Score += score;
                score = 0;
            }
        }
    }

    private void AddScore()
    {
        // Restarts the score node's tween from the beginning for each ball that reports in.
        scoreNode.GetComponent<BasicTween>().Clear();
        scoreNode.GetComponent<BasicTween>().Play();

        scoreText += oneBallScore;
        GoUpdateScore(scoreText);
    }

    /// <summary>
    /// Points shown per ball: a count of 5 gives 2, a count of 6 gives 4, and each extra ball adds
    /// 2 more.
    /// </summary>
    private int GetOneBallScore(int count)
    {
        return (count - 5 + 1) * 2;
    }

    /// <summary>
    /// Total points for a removal, equal to the per-ball value times the count. For example, 5
    /// balls give 2*5 = 10.
    /// </summary>
    private int GetScore(int count) 
    {
        return (count - 5 + 1) * 2 * count;
    }
    

    /// <summary>
    /// 判断是否免费金币动画
    /// </summary>
    private void IsShakeByFree()
    {
        if (startShakeTiming)
        {
            // Random.Range(2, 5) with int arguments yields 2, 3 or 4. On the triggering removal,
            // removeCount is reset to 0 and then raised to 1, so a limit of 3 fires again on the
            // third removal after it.
            if (removeCount >= shakeLimit)
            {
                removeCount = 0;
                shakeLimit = UnityEngine.Random.Range(2, 5);
                FreeGoldShake();
            }

            removeCount++;
        }
    }

    public void RemoveListByOneBall()
    {
        // Drops the head of the removal queue, which must not be empty.
        removeList.RemoveAt(0);
    }

    /// <summary>
    /// 获取所在数组中的所有格子
    /// </summary>
    /// <returns></returns>
    public Grid[,] GetMoveMap()
    {
        // Marks each occupied cell as not passable and every other cell as passable. It returns
        // their Grid components in the same [x, y] layout as GridArray.
        Grid[,] tempArray = new Grid[GameDefine.mapColumnCount, GameDefine.mapRowCount];
        for (int y = 0; y < GameDefine.mapRowCount; y++)
        {
            for (int x = 0; x < GameDefine.mapColumnCount; x++)
            {
                if (OccupyGridList.Contains(GridArray[x, y]))
                {
                    GridArray[x, y].GetComponent<Grid>().isCanMove = false;
                }
                else
                {
                    GridArray[x, y].GetComponent<Grid>().isCanMove = true;
                }

                tempArray[x, y] = GridArray[x, y].GetComponent<Grid>();
            }
        }
        return tempArray;
    }

    /// <summary>
    /// 道具解锁判定
    /// </summary>
    private void JudgePropUnlock(int score)
    {
        //第一个  道具一
        if (!GameSave.Instance.IsBallProp)
        {
            // Props unlock in a fixed order (ball, then change, then ball-type), at most one per
            // call, and a later prop is checked only once every earlier one is unlocked. Each
            // unlock is saved, refreshes the buttons, starts that button's tween and opens
            // UI_UnlockProp.
            if (score >= GameDefine.ballUnlockScore)
            {
                GameSave.Instance.IsBallProp = true;
                PropManager.Instance.PropIsUnlock();
                PropManager.Instance.BallPropTween(true);
                UI_UnlockProp ui = (UI_UnlockProp)UIManager.Instance.GetUI("UI_UnlockProp", true);
                ui.UnlockBall();
            }
        }
        //第二个  道具二
        else if (!GameSave.Instance.IsChangeProp)
        {
            if (score >= GameDefine.changeUnlockScore)
            {
                GameSave.Instance.IsChangeProp = true;
                PropManager.Instance.PropIsUnlock();
                PropManager.Instance.ChangePropTween(true);
                UI_UnlockProp ui = (UI_UnlockProp)UIManager.Instance.GetUI("UI_UnlockProp", true);
                ui.UnlockChange();
            }
        }
        //第三个  道具三
        else if (!GameSave.Instance.IsBallTypeProp)
        {
            if (score >= GameDefine.ballTypeUnlockScore)
            {
                GameSave.Instance.IsBallTypeProp = true;
                PropManager.Instance.PropIsUnlock();
                PropManager.Instance.BallTypePropTween(true);
                UI_UnlockProp ui = (UI_UnlockProp)UIManager.Instance.GetUI("UI_UnlockProp", true);
                ui.UnlockBallType();
            }
        }
    }

    /// <summary>
    /// 球动画缩放
    /// </summary>
    public void BallTweenScale()
    {
        foreach (var item in OccupyGridList)
        {
            // PropManager calls this to highlight every ball that the remove-one-ball prop can
            // pick.
            BallByGrid[item].GetComponent<BasicTween>().Play();
        }
    }
    /// <summary>
    /// 球动画缩放关闭
    /// </summary>
    public void BallTweenScaleClose()
    {
        foreach (var item in OccupyGridList)
        {
            BallByGrid[item].GetComponent<BasicTween>().Clear();
        }
    }
    /// <summary>
    /// 球动画缩放
    /// </summary>
    public void BallTweenScaleByType()
    {
        // Creates one bucket per entry in BallManager.Instance.ballType. Balls of types 0 to 6 go
        // into the bucket with that index, and any other type is skipped.
        List<List<GameObject>> havaTypeBall = new List<List<GameObject>>();
        for (int i = 0; i < BallManager.Instance.ballType.Length; i++)
        {
            havaTypeBall.Add(new List<GameObject>());
        }

        foreach (var item in OccupyGridList)
        {
            switch (BallByGrid[item].GetComponent<Ball>().BallType)
            {
                case 0:
                    havaTypeBall[0].Add(BallByGrid[item]);
                    break;
                case 1:
                    havaTypeBall[1].Add(BallByGrid[item]);
                    break;
                case 2:
                    havaTypeBall[2].Add(BallByGrid[item]);
                    break;
                case 3:
                    havaTypeBall[3].Add(BallByGrid[item]);
                    break;
                case 4:
                    havaTypeBall[4].Add(BallByGrid[item]);
                    break;
                case 5:
                    havaTypeBall[5].Add(BallByGrid[item]);
                    break;
                case 6:
                    havaTypeBall[6].Add(BallByGrid[item]);
                    break;
                default:
                    break;
            }
        }

        List<GameObject> maxBallList = new List<GameObject>();
        for (int i = 0; i < havaTypeBall.Count; i++)
        {
            // Keeps the largest bucket, and a later type replaces it only when strictly larger, so
            // on a tie the lower type index wins. Example: bucket counts 3, 5, 5 highlight the
            // type-1 balls.
            if (i == 0)
            {
                maxBallList.AddRange(havaTypeBall[i]);
            }
            else
            {
                if (havaTypeBall[i].Count > maxBallList.Count)
                {
                    maxBallList.Clear();
                    maxBallList.AddRange(havaTypeBall[i]);
                }
            }
        }

        for (int i = 0; i < maxBallList.Count; i++)
        {
            maxBallList[i].GetComponent<BasicTween>().Play();
        }
    }
}
