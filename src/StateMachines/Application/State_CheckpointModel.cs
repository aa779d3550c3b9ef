/*
 * Runs the level-selection screen as a state. On init it opens UI_GameCheckpoint and hooks its
 * callbacks. Picking a level sets the global mode to Checkpoint and moves to a new game state,
 * going back returns to the lobby, and exiting closes the screen.
 */
using UnityEngine;
using StateMachines;

namespace StateMachines.Application
{
    //关卡选择界面
    class State_CheckpointModel : AState
    {
        //进入下一个状态
        private IState next;

        public State_CheckpointModel() { }

        public override IState NextState
        {
            get { return next; }
        }

        protected override void InitState()
        {
            UI_GameCheckpoint ui = (UI_GameCheckpoint)UIManager.Instance.GetUI("UI_GameCheckpoint");
            ui.SetEvent(GoNext);
            ui.onGoBack = GoBack;
        }

        private void GoNext(int id, int score, int level)
        {
            GameDefine.model = GameModel.Checkpoint;
            // NextState exposes next, so next is assigned before ChangeState(this) is called.
            next = new State_Game(id, score, GameModel.Checkpoint, false, level);
            stateMachine.ChangeState(this);
        }

        private void GoBack()
        {
            next = new State_Lobby();
            stateMachine.ChangeState(this);
        }

        public override void ExitState()
        {
            UIManager.Instance.CloseUI("UI_GameCheckpoint");
        }
 
        /// <summary>
        /// Checks the back key on every update.
        /// </summary>
        public override void UpdateState(float deltaTime)
        {
            //返回键
            this.stateMachine.AndroidQuit();
        }
    }
}
