/*
 * Resets a round: shows the banner, sets up the game UI and zeroes the score, initialises the
 * ball, grid and prop managers with UI callbacks, then moves straight on to State_GameStart.
 */
using UnityEngine;


namespace StateMachines.Game
{
    class State_GameInit : AState
    {
        IState next;

        public State_GameInit()
        {
        }

        public override IState NextState { get { return next; } }

        internal override void InitState()
        {
            GameDefine.ShowBanner();

            UI_Game ui = UIManager.Instance.GetUI("UI_Game",true) as UI_Game;
            ui.SetInfo(stateMachine.model,stateMachine.checkpointId,stateMachine.checkpointScore,stateMachine.difficultyLevel);
            ui.SetScore(0);
            GameSave.Instance.Score = 0;
            // Gold changes in the save reach the UI through this delegate, which is reassigned on
            // every restart.
            GameSave.Instance.onChangeGold = ui.SetGold;
           
            BallManager.Instance.Init();
            GridManager.Instance.Init();
            GridManager.Instance.CreatMap();
            GridManager.Instance.SetUpdateScore(ui.SetScore);
            
            PropManager.Instance.InitPropTwenn();
            PropManager.Instance.InitProp();
            PropManager.Instance.SetText(ui.ShowPropText, ui.HidePropText);

            // The switch happens inside InitState, so State_GameStart is entered before this
            // EnterState call returns.
            GoNext();
        }


        void GoNext()
        {
            next = new State_GameStart();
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
