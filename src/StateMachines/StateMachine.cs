/*
 * Base machine for both layers: it holds the current and previous state, enters a start state,
 * forwards updates, and switches only when asked by the current state. States set NextState before
 * calling ChangeState.
 */
using UnityEngine;

namespace StateMachines
{
    //状态父节点
    class StateMachine
    {
        private IState mlastState;

        private IState mCurrentState;



        public StateMachine()
        {
        }

        protected void StartStateMachine(IState StartState)
        {
            if (StartState != null)
            {
                mCurrentState = StartState;
                mCurrentState.EnterState(this);
            }
        }

        internal virtual bool ChangeState(IState fromState)
        {
            Debug.Log(fromState);
            Debug.Log(mCurrentState);
            // A request from any state other than the current one gets false; the shown states do
            // not override Equals, so this is a reference check.
            if (fromState != null && mCurrentState != null && fromState.Equals(mCurrentState))
            {
                IState nextState = mCurrentState.NextState;
                Debug.Log(fromState.GetType() + " 状态切换至 " + nextState.GetType());
                if (nextState != null)
                {
                    if (mCurrentState != null)
                    {
                        mCurrentState.ExitState();
                    }
                    // Exit runs before the swap, so cleanup such as closing a UI happens before
                    // the next state opens its own.
                    mlastState = mCurrentState;
                    mCurrentState = nextState;

                    //进入新状态
                    mCurrentState.EnterState(mlastState, this);
                    return true;
                }//下个状态不存在
                return false;
            }//本状态不存在
            return false;
        }

        //状态机更新
        internal virtual void Update(float deltaTime)
        {
            if (mCurrentState != null)
            {
                mCurrentState.UpdateState(deltaTime);

            }
        }
        //关闭状态机
        protected void CloseStateMachin()
        {
            // After this, Update does nothing and ChangeState returns false.
            mlastState = null;
            mCurrentState = null;
        }

    }
}
