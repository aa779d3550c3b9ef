/*
 * Handles clicks on one board cell, acting only while BallManager.isClick is true. What a click
 * does depends on the armed prop: remove-ball clears the clicked ball, remove-type clears every
 * ball of its type, and change-ball swaps the selected ball with the clicked one. With no prop
 * armed, a click selects, reselects or deselects a ball, or moves the selected ball to an empty
 * cell. A move first updates GridManager's occupancy lists and ball map, and then BallManager
 * moves the ball.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Grid : RoutingObject
{
    /// <summary>
    /// The Halo child's scale tween, replayed on the destination cell when a move onto it is
    /// requested.
    /// </summary>
    private TweenScale halo;

    public enum BallType
    {
        Bule,
        Red,
        Green,
        None
    }

    private void Awake()
    {
        halo = transform.Find("Halo").GetComponent<TweenScale>();
        // Requires a Halo child with a TweenScale and a Button on this object; if either is
        // missing, Awake throws a NullReferenceException.
        gameObject.GetComponent<Button>().onClick.AddListener(GridClick);
    }

    /// <summary>
    /// 当我点击格子时
    /// </summary>
    private void GridClick()
    {
        if (BallManager.Instance.isClick)
        {
            ChoiceBall();
        }
    }

    /// <summary>
    /// 当我选中球的时候
    /// </summary>
    private void ChoiceBall()
    {
        //如果三个道具都没有选中,就还原道具和提示
        if (!PropManager.Instance.GetBallProp()&&!PropManager.Instance.GetBallTypeProp() && !PropManager.Instance.GetBallChangeBallProp())
        {
            // With no prop armed, earlier prop highlights, ball tweens, messages and help tips are
            // reset before the click is handled.
            PropManager.Instance.InitPropTwenn();
            GridManager.Instance.BallTweenScaleClose();
            GridManager.Instance.GoHideText();

            //关闭游戏提示
            GridManager.Instance.GoHelpTipsClose();
        }
        
        Dictionary<GameObject, GameObject> graidByBall = GridManager.Instance.BallByGrid;
        GameObject grid = GridManager.Instance.GetGridArray(x, y);
        // The indexer throws KeyNotFoundException if this cell is not a key in BallByGrid; an
        // empty cell maps to null.
        GameObject ball = graidByBall[grid];
        //如果我点击的是消除道具
        if (PropManager.Instance.GetBallProp())
        {
            //如果这个格子上有球就消除这个球如果没有球就不消除
            if (ball != null)
            {
                print("消除球道具");
                GridManager.Instance.RemoveOneBall(grid);
                PropManager.Instance.InitProp();
                // A free use clears the flag instead of charging; otherwise 2 gold is deducted,
                // which also notifies onChangeGold.
                if(GameSave.Instance.IsBallPropFree)
                {
                    GameSave.Instance.IsBallPropFree = false;
                }
                else
                {
                    GameSave.Instance.Gold -= GameDefine.removeBallGold;
                }
                MapEmpty();
            }
        }
        //如果我点击的是消除类型道具
        else if(PropManager.Instance.GetBallTypeProp())
        {
            if (ball != null)
            {
                print("消除球类型道具");
                int ballType = ball.GetComponent<Ball>().BallType;
                List<GameObject> OccupyGridList = GridManager.Instance.OccupyGridList;
                List<GameObject> clearBallList = new List<GameObject>();
                // With three red balls on the board, clicking one collects all three cells here
                // and the next loop removes them, so the scan of OccupyGridList ends before any
                // removal starts.
                for (int i = 0; i < OccupyGridList.Count; i++)
                {
                    if (ballType == graidByBall[OccupyGridList[i]].GetComponent<Ball>().BallType)
                    {
                        clearBallList.Add(OccupyGridList[i]);
                    }
                }
                for (int i = 0; i < clearBallList.Count; i++)
                {
                    GridManager.Instance.RemoveOneBall(clearBallList[i]);
                }
                PropManager.Instance.InitProp();
                if (GameSave.Instance.IsBallTypePropFree)
                {
                    GameSave.Instance.IsBallTypePropFree = false;
                }
                else
                {
                    // Charged 4 gold unless the free flag was set.
                    GameSave.Instance.Gold -= GameDefine.removeBallTypeGold;
                }
                MapEmpty();
            }
        }
        else
        {
            //如果这里有球
            if (ball != null)
            {
                //如果选择球不为空
                if (BallManager.Instance.selectBall != null)
                {
                    //如果选择的球不等于之前选择的球
                    if (ball != BallManager.Instance.selectBall)
                    {
                        //如果有换球道具的情况
                        if (PropManager.Instance.GetBallChangeBallProp()&&BallManager.Instance.isClick)
                        {
                            // Clearing isClick makes GridClick ignore further clicks for as long
                            // as it stays false.
                            BallManager.Instance.isClick = false;
                            BallManager.Instance.changeBall = ball;
                            GridManager.Instance.changeGrid = grid;
                            BallManager.Instance.ChangeBallPosition();
                            PropManager.Instance.InitProp();
                        }
                        else
                        {
                            //把之前的球还原
                            RecoveryBall(BallManager.Instance.selectBall);
                            //让现在选择的球变小
                            SmallerBall(ball);
                            //设置选择的格子
                            GridManager.Instance.selectGrid = grid;
                            //设置选择的球
                            BallManager.Instance.selectBall = ball;
                        }
                    }
                    //如果选择和更换的球相同,那么把之前的球还原
                    else
                    {
                        //把之前的球还原
                        RecoveryBall(BallManager.Instance.selectBall);
                        BallManager.Instance.selectBall = null;
                        GridManager.Instance.selectGrid = null;
                    }
                }
                //如果选择球为空
                else
                {
                    //让现在的球变小
                    SmallerBall(ball);
                    //设置选择的格子
                    GridManager.Instance.selectGrid = grid;
                    //设置选择的球
                    BallManager.Instance.selectBall = ball;
                }
            }
            //如果这里没有球
            else
            {
                Routing routing = Routing.Instance;
                //如果这个格子没有球,并且已经选择过球了,那么就移动球到这个位置
                if (BallManager.Instance.selectBall != null)
                {
                    OpenHalo();
                    // Checkpoint mode and any difficulty other than 1 require a route from the
                    // selected cell to this one; at difficulty 1 outside checkpoint mode, the else
                    // branch moves the ball with no route check.
                    if(GameDefine.model == GameModel.Checkpoint || GridManager.Instance.difficultyLevel != 1)
                    {
                        RoutingObject[,] GridArray = GridManager.Instance.GetMoveMap();

                        RoutingObject startRouting = GridManager.Instance.selectGrid.GetComponent<RoutingObject>();
                        RoutingObject endRouting = grid.GetComponent<RoutingObject>();

                       

                        if (routing.IsRouting(startRouting, endRouting, GridArray))
                        {

                            // The found route is appended, so anything already in routeList stays
                            // ahead of this path.
                            GridManager.Instance.routeList.AddRange(routing.GetRoute());

                            BallManager.Instance.isClick = false;

                            // Swaps the source and destination between the occupied and free lists
                            // and moves the ball's entry in BallByGrid, so both agree before
                            // BallToMap runs.
                            GridManager.Instance.NoOccupyGridList.Add(GridManager.Instance.selectGrid);
                            GridManager.Instance.OccupyGridList.Remove(GridManager.Instance.selectGrid);
                            GridManager.Instance.OccupyGridList.Add(grid);
                            GridManager.Instance.NoOccupyGridList.Remove(grid);
                            GridManager.Instance.BallByGrid[GridManager.Instance.selectGrid] = null;
                            GridManager.Instance.BallByGrid[grid] = BallManager.Instance.selectBall;
                            // After the move, selectGrid points at the cell that now holds the
                            // selected ball.
                            GridManager.Instance.selectGrid = grid;
                            BallManager.Instance.BallToMap();
                        }
                        else
                        {
                            // A failed route shows a message and a help tip and drops the
                            // selection, so the next click starts from nothing selected.
                            GridManager.Instance.GoShowText("不能移动到这个位置");
                            GridManager.Instance.GoHelpTips();

                            RecoveryBall(BallManager.Instance.selectBall);
                            BallManager.Instance.selectBall = null;
                            GridManager.Instance.selectGrid = null;
                        }
                    }
                    else
                    {
                        BallManager.Instance.isClick = false;

                        GridManager.Instance.NoOccupyGridList.Add(GridManager.Instance.selectGrid);
                        GridManager.Instance.OccupyGridList.Remove(GridManager.Instance.selectGrid);
                        GridManager.Instance.OccupyGridList.Add(grid);
                        GridManager.Instance.NoOccupyGridList.Remove(grid);
                        GridManager.Instance.BallByGrid[GridManager.Instance.selectGrid] = null;
                        GridManager.Instance.BallByGrid[grid] = BallManager.Instance.selectBall;
                        GridManager.Instance.selectGrid = grid;
                        BallManager.Instance.BallToMap();

                    }
                    // Reset after any move attempt onto an empty cell, whether or not a route was
                    // found.
                    if(PropManager.Instance.GetBallChangeBallProp())
                    {
                        PropManager.Instance.InitProp();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 让球变小的方法
    /// </summary>
    /// <param name="ball"></param>
    private void SmallerBall(GameObject ball)
    {
        // The ball's BasicTween marks it as selected; RecoveryBall below clears that tween to
        // restore the ball.
        ball.GetComponent<BasicTween>().Play();
    }

    private void RecoveryBall(GameObject ball)
    {
        ball.GetComponent<BasicTween>().Clear();
    }

    private void MapEmpty()
    {
        // Checked after each prop removal; a board with no occupied cells calls GoMapEmpty.
        if (GridManager.Instance.OccupyGridList.Count <= 0)
        {
            print("地图上的球个数小于0");
            GridManager.Instance.GoMapEmpty();
        }
    }

    private void OpenHalo()
    {
        halo.gameObject.SetActive(true);
        // Rewinds the tween before playing, so a halo that has already played restarts from its
        // first frame.
        halo.ResetToBeginning();
        halo.PlayForward();
    }
}
