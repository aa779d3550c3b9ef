/*
 * Base for in-game states: EnterState casts the owner to GameStateMachine and then calls
 * InitState, so subclasses can read session settings such as model and difficultyLevel from
 * stateMachine. Several subclasses switch state from inside InitState.
 */
using UnityEngine;


namespace StateMachines.Game
{
    abstract class AState : IState
    {

        protected GameStateMachine stateMachine;

        private AState lastState;

        
        public abstract IState NextState { get; }

        internal abstract void InitState();

        public abstract void ExitState();

        public abstract void UpdateState(float deltaTime);

        protected AState()
        {
        }

        public void EnterState(StateMachine stateMachine)
        {
            this.stateMachine = (GameStateMachine)stateMachine;
            InitState();
        }

        public void EnterState(IState lastState, StateMachine stateMachine)
        {
            this.lastState = (AState)lastState;
            EnterState(stateMachine);
        }

    }
}
