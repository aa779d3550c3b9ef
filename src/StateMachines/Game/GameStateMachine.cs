/*
 * Holds one game session's settings, which states read through stateMachine, and starts at
 * State_GameInit; GameOver tears the machine down and fires the lobby callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StateMachines.Game
{
    class GameStateMachine : StateMachine
    {
        private GameEvent OnGameOver;
        public GameModel model;
        public int checkpointId;
        public int checkpointScore;
        public bool isLoad;
        public int difficultyLevel;
        public GameStateMachine(GameEvent GameOver , GameModel gameModel,int id,int score, bool isLoad,int level)
        {
            OnGameOver = GameOver;
            this.model = gameModel;
            this.checkpointId = id;
            checkpointScore = score;
            this.isLoad = isLoad;
            this.difficultyLevel = level;
            StartStateMachine(new State_GameInit());
        }

        internal void GameOver()
        {
            

            // The states are cleared before the callback and the callback is nulled after it, so
            // further GameOver calls from the pause or game-over UI do nothing.
            if (OnGameOver != null)
            {
                CloseStateMachin();
                OnGameOver();
                OnGameOver = null;
            }
        }
        
    }
}
