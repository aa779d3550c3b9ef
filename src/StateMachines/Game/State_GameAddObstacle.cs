/*
 * Adds obstacle balls to the board: it builds the move grid, registers GoNext with
 * SetRemoveBallByAdd, and marks this pass as not a player move.
 */
using UnityEngine;


namespace StateMachines.Game
{
    class State_GameAddObstacle : AState
    {
        IState next;


        public State_GameAddObstacle()
        {
        }

        public override IState NextState { get { return next; } }

        internal override void InitState()
        {
            GridManager.Instance.CreateMoveGrid();
            BallManager.Instance.SetRemoveBallByAdd(GoNext);
            // With IsMoveRemove false, State_GameRemoveBall checks every cell in randomGridList
            // instead of only the selected grid.
            BallManager.Instance.IsMoveRemove = false;

            BallManager.Instance.BallListToMap();
        }

        void GoNext()
        {
            next = new State_GameRemoveBall();
            stateMachine.ChangeState(this);
        }

        public override void ExitState()
        {

        }

        public override void UpdateState(float deltaTime)
        {

        }


    }
}
