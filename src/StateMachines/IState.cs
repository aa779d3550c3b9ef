/*
 * Contract for a state: two enter forms, a timed update, exit, and its next state.
 */
namespace StateMachines
{
    //状态接口
    interface IState
    {
        IState NextState { get; }

        void EnterState(StateMachine stateMachine);

        void EnterState(IState lastState, StateMachine stateMachine);

        void ExitState();

        void UpdateState(float deltaTime);
    }
}
