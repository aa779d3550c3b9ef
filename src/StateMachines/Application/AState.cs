/*
 * Base for the application-level states: each EnterState overload stores the owner as an
 * ApplicationStateMachine and then runs the subclass's InitState, so stateMachine is set before
 * any state code uses it.
 */
using UnityEngine;


namespace StateMachines.Application
{
    abstract class AState : IState
    {

        protected ApplicationStateMachine stateMachine;

        protected AState lastState;

        public abstract IState NextState { get; }

        protected abstract void InitState();

        public abstract void ExitState();

        public abstract void UpdateState(float deltaTime);

        protected AState()
        {
        }

        public void EnterState(StateMachine stateMachine)
        {
            // The cast throws if this state is entered by any machine other than
            // ApplicationStateMachine.
            this.stateMachine = (ApplicationStateMachine)stateMachine;
            InitState();
        }

        public void EnterState(IState lastState, StateMachine stateMachine)
        {
            this.lastState = (AState)lastState;
            EnterState(stateMachine);
        }

    }
}
