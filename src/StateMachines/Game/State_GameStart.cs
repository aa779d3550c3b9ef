/*
 * Sets the session's difficulty, then either restores a saved game and goes to the player's move,
 * or spawns new balls and goes to adding obstacles. The branch depends on the load flag and on
 * whether a saved map exists.
 */
using UnityEngine;


namespace StateMachines.Game
{
    class State_GameStart : AState
    {
        IState next;

        public State_GameStart()
        {
        }

        public override IState NextState { get { return next; } }

        internal override void InitState()
        {
            SetDifficulty();
            if (stateMachine.isLoad && GameSave.Instance.SaveMap.Count != 0)
            {
                // Clearing isLoad means a restart in this session, through State_GameInit, starts
                // fresh instead of reloading.
                stateMachine.isLoad = false;
                BallManager.Instance.SetMoveBall(GoMoveBall);
                BallManager.Instance.CreateLoadBall();
                BallManager.Instance.Loading();
                // The saved score is restored and passed to GridManager.GoUpdateScore.
                GameSave.Instance.Score = GameSave.Instance.SaveScore;
                GridManager.Instance.GoUpdateScore(GameSave.Instance.Score);
            }
            else
            {
                BallManager.Instance.SetAddObstacle(GoNext);
                BallManager.Instance.CreateBall(false);
            }
        }


        void GoNext()
        {
            next = new State_GameAddObstacle();
            stateMachine.ChangeState(this);
        }
        void GoMoveBall()
        {
            next = new State_GameMoveBall();
            stateMachine.ChangeState(this);
        }

        void SetDifficulty()
        {
            // Level sets obstacleTypeCount: 1 gives 5, 2 gives 6, 3 gives 7; removeBallCount is 5
            // in every case, and any other level falls back to the level 1 values.
            switch (stateMachine.difficultyLevel)
            {
                case 1:
                   GetDifficulty(5, 5);
                    break;
                case 2:
                    GetDifficulty(6, 5);
                    break;
                case 3:
                    GetDifficulty(7, 5);
                    break;
                default:
                    GetDifficulty(5, 5);
                    break;

            }
        }

        void GetDifficulty(int typeCount,int removeCount)
        {

            GameDefine.obstacleTypeCount = typeCount;
            GameDefine.removeBallCount = removeCount;
        }

        public override void ExitState()
        {

        }

        public override void UpdateState(float deltaTime)
        {

        }


    }
}
