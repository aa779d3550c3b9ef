/*
 * Removal step after a move or after obstacles are added: it registers the grid's follow-up
 * callbacks, then has GridManager remove balls at the cells just filled and scan for lines. The
 * grid then calls back to add obstacles, return to the player's move, end the game, or remove a
 * changed ball.
 */
using UnityEngine;


namespace StateMachines.Game
{
    class State_GameRemoveBall : AState
    {
        IState next;
        public State_GameRemoveBall()
        {
        }

        public override IState NextState { get { return next; } }

        internal override void InitState()
        {

            // Callbacks are registered first so they are in place when the scans run.
            GridManager.Instance.SetEvent(GoAddObstacle, GoMoveBall, GoGameOver,RemoveChangeBall);

            RemoveBall();
        }

        void GoAddObstacle()
        {
            next = new State_GameAddObstacle();
            stateMachine.ChangeState(this);
        }
        void GoMoveBall()
        {
            next = new State_GameMoveBall();
            stateMachine.ChangeState(this);
        }
        void GoGameOver(bool isWin)
        {
            next = new State_GameOver(isWin);
            stateMachine.ChangeState(this);
        }
        void RemoveBall()
        {
            // After a player move only selectGrid is checked; after obstacles every cell in
            // randomGridList is, with each ball type looked up through BallByGrid.
            if (BallManager.Instance.IsMoveRemove)
            {
                int x = Get_x(GridManager.Instance.selectGrid);
                int y = Get_y(GridManager.Instance.selectGrid);
                int type = Get_BallType(GridManager.Instance.BallByGrid[GridManager.Instance.GetGridArray(x, y)]);
                GridManager.Instance.RemoveBall(x, y, type);
            }
            else
            {
                for (int i = 0; i < GridManager.Instance.randomGridList.Count; i++)
                {
                    int x = Get_x(GridManager.Instance.randomGridList[i]);
                    int y = Get_y(GridManager.Instance.randomGridList[i]);
                    int type = Get_BallType(GridManager.Instance.BallByGrid[GridManager.Instance.GetGridArray(x, y)]);
                    GridManager.Instance.RemoveBall(x, y, type);
                }
            }
            // Runs after the per-cell RemoveBall calls of either branch, with this session's mode
            // and checkpoint score.
            GridManager.Instance.RemoveBallList(stateMachine.model, stateMachine.checkpointScore);//扫描是否有5个颜色相同的小球
        }

        void RemoveChangeBall()
        {
            // Same lookup as a move, but for changeGrid, followed by the scan for changed balls.
            int x = Get_x(GridManager.Instance.changeGrid);
            int y = Get_y(GridManager.Instance.changeGrid);
            int type = Get_BallType(GridManager.Instance.BallByGrid[GridManager.Instance.GetGridArray(x, y)]);
            GridManager.Instance.RemoveBall(x, y, type);
            GridManager.Instance.RemoveChangeBallList(stateMachine.model, stateMachine.checkpointScore);//扫描是否有5个颜色相同的小球
        }
        /// <summary>
        /// These helpers need Grid and Ball components on the objects; GetComponent returns null
        /// otherwise and the field access throws.
        /// </summary>
        int Get_x(GameObject grid)
        {
            return grid.GetComponent<Grid>().x;
        }
        int Get_y(GameObject grid)
        {
            return grid.GetComponent<Grid>().y;
        }
        int Get_BallType(GameObject ball)
        {
            return ball.GetComponent<Ball>().BallType;
        }

        public override void ExitState()
        {

        }

        public override void UpdateState(float deltaTime)
        {

        }


    }
}
