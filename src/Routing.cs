/*
 * Finds a shortest 4-connected path between two RoutingObject cells with A*. Each cell is scored
 * as steps so far plus Manhattan distance to the end. Search state (moveDistance, targetDistance,
 * moveSum, direction) is written onto the RoutingObjects themselves, so each call overwrites
 * values left by earlier ones. IsRouting must run before GetRoute, which returns a copy of the
 * route from the last successful search.
 */
using System.Collections.Generic;

/// <summary>
/// 寻路（A*）：在格子之间找一条上下左右相连的路线
/// </summary>
class Routing
{
    private static Routing instance;
    /// <summary>
    /// 待检查的格子
    /// </summary>
    private List<RoutingObject> openList = new List<RoutingObject>();
    /// <summary>
    /// 已检查的格子
    /// </summary>
    private List<RoutingObject> closeList = new List<RoutingObject>();
    /// <summary>
    /// 上一次找到的路线（不含起点，含终点）
    /// </summary>
    private List<RoutingObject> route = new List<RoutingObject>();

    private Routing() { }

    public static Routing Instance
    {
        get
        {
            if (instance == null)
            {
                // Created on first use. Being a plain class, it lives outside any scene.
                instance = new Routing();
            }
            return instance;
        }
    }

    /// <summary>
    /// 是否有从起点到终点的路线
    /// </summary>
    /// <param name="start">起点（选中的球所在格子）</param>
    /// <param name="end">终点（空格子）</param>
    /// <param name="map">所有格子，[x, y]</param>
    public bool IsRouting(RoutingObject start, RoutingObject end, RoutingObject[,] map)
    {
        openList.Clear();
        closeList.Clear();
        route.Clear();
        // Start equal to end counts as no route, and the route stays empty.
        if (start == end)
        {
            return false;
        }

        start.moveDistance = 0;
        start.targetDistance = GetTargetDistance(start, end);
        start.moveSum = start.targetDistance;
        // center marks the start, so BuildRoute's default case stops there.
        start.direction = Direction.center;
        openList.Add(start);

        while (openList.Count > 0)
        {
            //取总长度最短的格子
            RoutingObject current = openList[0];
            for (int i = 1; i < openList.Count; i++)
            {
                if (openList[i].moveSum < current.moveSum)
                {
                    current = openList[i];
                }
            }
            openList.Remove(current);
            closeList.Add(current);

            if (current == end)
            {
                BuildRoute(start, end, map);
                return true;
            }

            // Cells are explored left, right, up, then down, which breaks ties between
            // equal-length routes.
            AddNext(current, end, map, current.x - 1, current.y, Direction.left);
            AddNext(current, end, map, current.x + 1, current.y, Direction.right);
            AddNext(current, end, map, current.x, current.y - 1, Direction.up);
            AddNext(current, end, map, current.x, current.y + 1, Direction.down);
        }
        return false;
    }

    /// <summary>
    /// 拿到上一次找到的路线
    /// </summary>
    public List<RoutingObject> GetRoute()
    {
        return new List<RoutingObject>(route);
    }

    /// <summary>
    /// 检查相邻的格子
    /// </summary>
    private void AddNext(RoutingObject current, RoutingObject end, RoutingObject[,] map, int x, int y, Direction direction)
    {
        // Dimension 0 is x and dimension 1 is y, matching map[x, y].
        if (x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1))
        {
            return;
        }
        RoutingObject next = map[x, y];
        // Cells that cannot be moved onto are never entered, so an end cell with isCanMove false
        // is unreachable.
        if (!next.isCanMove || closeList.Contains(next))
        {
            return;
        }
        int moveDistance = current.moveDistance + 1;
        if (!openList.Contains(next))
        {
            next.moveDistance = moveDistance;
            next.targetDistance = GetTargetDistance(next, end);
            next.moveSum = next.moveDistance + next.targetDistance;
            next.direction = direction;
            openList.Add(next);
        }
        else if (moveDistance < next.moveDistance)
        {
            next.moveDistance = moveDistance;
            next.moveSum = next.moveDistance + next.targetDistance;
            next.direction = direction;
        }
    }

    /// <summary>
    /// 从终点沿方向倒推回起点
    /// </summary>
    private void BuildRoute(RoutingObject start, RoutingObject end, RoutingObject[,] map)
    {
        RoutingObject current = end;
        // direction records the step taken into a cell, so left means the cell came from x + 1.
        // For example, end (2,3) marked left leads back to (3,3). Inserting at the front gives a
        // route that excludes the start and includes the end.
        while (current != start)
        {
            route.Insert(0, current);
            switch (current.direction)
            {
                case Direction.left:
                    current = map[current.x + 1, current.y];
                    break;
                case Direction.right:
                    current = map[current.x - 1, current.y];
                    break;
                case Direction.up:
                    current = map[current.x, current.y + 1];
                    break;
                case Direction.down:
                    current = map[current.x, current.y - 1];
                    break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// 到目标位置的距离
    /// </summary>
    private int GetTargetDistance(RoutingObject current, RoutingObject end)
    {
        int x = current.x - end.x;
        int y = current.y - end.y;
        // Manhattan distance: from (1,1) to (4,3) it is 3 + 2 = 5.
        return (x < 0 ? -x : x) + (y < 0 ? -y : y);
    }
}
