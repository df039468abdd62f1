// Stand-in for PlayMaker's Fsm and FsmState: a state runs its actions, and an event moves the FSM along the active state's transitions.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class Fsm
    {
        public Fsm(PlayMakerFSM owner)
        {
            Owner = owner;
            Variables = new FsmVariables();
        }

        public PlayMakerFSM Owner { get; private set; }
        public FsmVariables Variables { get; private set; }
        public FsmState ActiveState { get; internal set; }

        // The name of the last event sent to this FSM, by an action or by SendEvent.
        public string LastEvent { get; private set; }

        public GameObject GameObject
        {
            get { return Owner != null ? Owner.gameObject : null; }
        }

        public void Event(FsmEvent fsmEvent)
        {
            Event(fsmEvent.Name);
        }

        public void Event(string eventName)
        {
            LastEvent = eventName;
            FsmState next;
            // Only the active state's transitions are searched. PlayMaker also checks the FSM's
            // global transitions, which this stub does not have.
            if (ActiveState != null && ActiveState.Transitions.TryGetValue(eventName, out next))
            {
                next.Enter();
            }
        }

        public FsmString GetFsmString(string varName)
        {
            return Variables.GetFsmString(varName);
        }

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null)
            {
                return null;
            }
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;
        }
    }

    // A state: OnEnter on each action when entered, then OnUpdate/OnLateUpdate each frame on the
    // actions that have not called Finish, and OnExit on all of them when the FSM leaves it.
    public class FsmState
    {
        internal readonly Dictionary<string, FsmState> Transitions = new Dictionary<string, FsmState>();

        public FsmState(Fsm fsm, params FsmStateAction[] actions)
        {
            Fsm = fsm;
            Actions = actions;
            foreach (FsmStateAction action in actions)
            {
                action.Init(this);
            }
        }

        public Fsm Fsm { get; private set; }
        public FsmStateAction[] Actions { get; private set; }

        public void AddTransition(string eventName, FsmState toState)
        {
            Transitions[eventName] = toState;
        }

        public void Enter()
        {
            if (Fsm.ActiveState != null && Fsm.ActiveState != this)
            {
                Fsm.ActiveState.Exit();
            }
            Fsm.ActiveState = this;
            foreach (FsmStateAction action in Actions)
            {
                action.Finished = false;
                action.OnEnter();
                if (Fsm.ActiveState != this)
                {
                    return;
                }
            }
        }

        public void Update()
        {
            // No FINISHED event is sent once every action has finished, as PlayMaker does. Here a
            // state moves on only through an explicit Event call.
            foreach (FsmStateAction action in Actions)
            {
                if (!action.Finished)
                {
                    action.OnUpdate();
                }
                if (Fsm.ActiveState != this)
                {
                    return;
                }
            }
        }

        public void LateUpdate()
        {
            foreach (FsmStateAction action in Actions)
            {
                if (!action.Finished)
                {
                    action.OnLateUpdate();
                }
                if (Fsm.ActiveState != this)
                {
                    return;
                }
            }
        }

        public void Exit()
        {
            foreach (FsmStateAction action in Actions)
            {
                action.OnExit();
            }
        }
    }

    public static class FsmTime
    {
        public static float RealtimeSinceStartup
        {
            get { return Time.realtimeSinceStartup; }
        }
    }

    public static class ActionHelpers
    {
        public static bool IsLoopingWrapMode(WrapMode wrapMode)
        {
            return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
        }
    }
}
