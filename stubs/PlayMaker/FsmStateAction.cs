// Stand-in for PlayMaker's FsmStateAction: the base of the game's actions, run by FsmState.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; private set; }
        public bool Finished { get; internal set; }

        internal void Init(FsmState state)
        {
            Fsm = state.Fsm;
        }

        // Sets the action's defaults, as when it is added to a state.
        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnLateUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual string ErrorCheck()
        {
            return string.Empty;
        }

        public void Finish()
        {
            Finished = true;
        }

        public void LogWarning(string text)
        {
            Debug.LogWarning(text);
        }
    }
}
