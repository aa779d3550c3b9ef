/*
 * Application state that hosts a whole game session: on entry it builds a nested GameStateMachine
 * and forwards each frame's delta time to it. When that machine reports game over through the
 * GameOver callback, this state returns to the lobby.
 */
using UnityEngine;

namespace StateMachines.Application
{
    class State_Game : AState
    {
        private Game.GameStateMachine gameStateMachine;

        IState next;

        private int checkpointId;
        private int checkpointScore;
        private bool isLoad;
        public int difficultyLevel;

        GameModel model;

        public State_Game(GameModel gameModel,bool isLoad,int level)
        {
            this.model = gameModel;
            this.difficultyLevel = level;
            this.isLoad = isLoad;
        }

        /// <summary>
        /// Checkpoint variant; the shorter constructor leaves checkpointId and checkpointScore at
        /// 0.
        /// </summary>
        public State_Game(int id,int score ,GameModel gameModel,bool isLoad, int level)
        {
            checkpointId = id;
            checkpointScore = score;
            this.model = gameModel;
            this.difficultyLevel = level;
            this.isLoad = isLoad;
        }

        public override IState NextState { get { return next; } }

        protected override void InitState()
        {

            // Built in InitState, not the constructor, so the inner machine and its first state
            // start only when this state is entered.
            gameStateMachine = new Game.GameStateMachine(GameOver, model,checkpointId,checkpointScore,isLoad,difficultyLevel);
        }

        void GameOver()
        {
            next = new State_Lobby();
            stateMachine.ChangeState(this);
        }

        public override void UpdateState(float deltaTime)
        {
            gameStateMachine.Update(deltaTime);
        }

        public override void ExitState()
        {

        }

    }
}
