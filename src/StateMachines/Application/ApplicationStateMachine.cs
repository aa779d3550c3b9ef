/*
 * Top-level machine that starts in the lobby and gives states AndroidQuit, which quits the app
 * when an Android back press is reported.
 */
using UnityEngine;

namespace StateMachines.Application
{
    class ApplicationStateMachine : StateMachine
    {
        public ApplicationStateMachine()
        {
            StartStateMachine(new State_Lobby());
        }
        internal void AndroidQuit()
        {
            if (AndroidSDK.Instance.ClickBack())
            {
                AndroidSDK.Instance.CAll_AppQuit();
            }
        }
    }
}
