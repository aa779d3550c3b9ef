/*
 * Waits for the player's move: it wires the game UI and the ball and grid managers to callbacks
 * leading to ball removal, obstacle adding, restart or game over, and opens the pause UI on a back
 * press.
 */
using UnityEngine;


namespace StateMachines.Game
{
    class State_GameMoveBall : AState
    {
        IState next;

        private UI_Game ui;

        public State_GameMoveBall()
        {
        }

        public override IState NextState { get { return next; } }

        internal override void InitState()
        {

            ui = UIManager.Instance.GetUI("UI_Game") as UI_Game;
            // Restart re-enters State_GameInit; quitting goes through GameStateMachine.GameOver,
            // which returns to the lobby.
            ui.SetEvent(ReStart, stateMachine.GameOver);
            ui.SetPauseNode(true);

            PropManager.Instance.SetPauseNode(true);
            GridManager.Instance.RoundInit();
            GridManager.Instance.SetMapEmpty(GoMapEmpty,ui.ShowTipsText,ui.HideTipsText,ui.HelpTipsTween,ui.HelpTipsTwennClose);
            GridManager.Instance.SetFreeGoldShake(ui.FreeGoldShake_Start,stateMachine.difficultyLevel);
        

            // IsMoveRemove true tells State_GameRemoveBall to check only the selected grid for
            // this move.
            BallManager.Instance.IsMoveRemove = true;
            BallManager.Instance.isClick = true;
            BallManager.Instance.isQuit = true;
            BallManager.Instance.SetEvent(GoNext);
            BallManager.Instance.SetStop(ui.SetPauseNode);
        }


        void GoNext()
        {
            next = new State_GameRemoveBall();
            stateMachine.ChangeState(this);
        }
        void GoMapEmpty()
        {
            next = new State_GameAddObstacle();
            stateMachine.ChangeState(this);
        }
        void ReStart()
        {
            next = new State_GameInit();
            stateMachine.ChangeState(this);
        }

        void CloseUI_Game()
        {
            UIManager.Instance.CloseUI("UI_Game");
        }

        public override void ExitState()
        {
        }

        public override void UpdateState(float deltaTime)
        {
            // isQuit is set true on entry; the pause UI opens only while BallManager still reports
            // it true.
            if (AndroidSDK.Instance.ClickBack() && BallManager.Instance.isQuit)
            {
                UI_Pause ui = UIManager.Instance.GetUI("UI_Pause", true) as UI_Pause;
                // The pause UI gets the same restart and quit handlers as the game UI, plus one
                // that closes the game UI.
                ui.SetEvent(ReStart, stateMachine.GameOver, CloseUI_Game);
                ui.SetInfo(stateMachine.model, stateMachine.difficultyLevel);
                PropManager.Instance.InitProp();
            }


        }
    }
}
