/*
 * Lobby state: it opens the lobby UI, routes its two buttons to the classic or checkpoint mode
 * states, closes the UI on exit and polls the Android back button for quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


namespace StateMachines.Application
{
    class State_Lobby : AState
    {

        IState next;

        public State_Lobby()
        {
        }

        public override IState NextState { get { return next; } }

        protected override void InitState()
        {
            UI_Lobby ui = UIManager.Instance.GetUI("UI_Lobby", true) as UI_Lobby;
            ui.SetEvent(Classic, Checkpoint);
        }

        void Classic()
        {
            next = new State_ClassicModel();
            // ChangeState only switches when passed the current state, so each handler sets next
            // and then passes this.
            stateMachine.ChangeState(this);
        }

        void Checkpoint()
        {
            next = new State_CheckpointModel();
            stateMachine.ChangeState(this);
        }

        public override void ExitState()
        {
            UIManager.Instance.CloseUI("UI_Lobby");
        }

        public override void UpdateState(float deltaTime)
        {
            stateMachine.AndroidQuit();
        }

    }
}
