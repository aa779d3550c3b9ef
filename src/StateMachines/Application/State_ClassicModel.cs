/*
 * Difficulty selection for classic mode: it wires the difficulty UI's callbacks to choose the next
 * state, asks the machine to switch, and polls the back button each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StateMachines.Application
{
    class State_ClassicModel : AState
    {
        IState next;

        public State_ClassicModel()
        {
        }

        public override IState NextState { get { return next; } }

        protected override void InitState()
        {
            UI_GameDifficulty ui = UIManager.Instance.GetUI("UI_GameDifficulty") as UI_GameDifficulty;
            ui.SetEvent(GoNext);
            ui.onGoBack = GoBack;
        }

        void GoNext(bool isLoad, int level)
        {
            GameDefine.model = GameModel.Classic;
            // isLoad and level come straight from the difficulty UI, and GameDefine.model is set
            // just before the State_Game for classic mode is built.
            next = new State_Game(GameModel.Classic, isLoad, level);
            stateMachine.ChangeState(this);
        }
        void GoBack()
        {
            next = new State_Lobby();
            stateMachine.ChangeState(this);
        }

        public override void ExitState()
        {
            UIManager.Instance.CloseUI("UI_GameDifficulty");
        }

        public override void UpdateState(float deltaTime)
        {
            stateMachine.AndroidQuit();
        }
    }
}
