using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA2
{
    /// <summary>
    /// A MonoBehaviour whose Animator states call back into it. Subclasses register what runs on
    /// each state in `states`; once a frame, after Update, the bound parameters are pushed to the
    /// Animator and the callbacks of the current state are run.
    /// </summary>
    public class MecanimBehaviour : MonoBehaviour
    {
        private Animator m_animator;
        private MecanimStates m_states;

        /// <summary>
        /// The Animator on this object, looked up until there is one.
        /// </summary>
        public Animator animator
        {
            get
            {
                if (m_animator == null)
                {
                    m_animator = GetComponent<Animator>();
                }
                return m_animator;
            }
        }

        /// <summary>
        /// Null while there is no Animator.
        /// </summary>
        protected MecanimStates states
        {
            get
            {
                if (m_states == null && animator != null)
                {
                    m_states = new MecanimStates(animator);
                }
                return m_states;
            }
        }

        protected virtual void LateUpdate()
        {
            if (m_states != null)
            {
                m_states.Update();
            }
        }
    }

    /// <summary>
    /// The states of layer 0 by full path ("Base Layer.Attack.Attack_01_1"), and the Animator
    /// parameters bound to values.
    /// </summary>
    public class MecanimStates
    {
        Animator animator;

        // One entry per key; a key of several names is registered under each of them.
        Dictionary<string, MecanimState> registered = new Dictionary<string, MecanimState>();
        Dictionary<int, List<MecanimState>> byHash = new Dictionary<int, List<MecanimState>>();

        Dictionary<string, Func<bool>> bools = new Dictionary<string, Func<bool>>();
        Dictionary<string, Func<int>> ints = new Dictionary<string, Func<int>>();
        Dictionary<string, Func<float>> floats = new Dictionary<string, Func<float>>();

        int curHash;
        float curTime;
        bool started;

        public MecanimStates(Animator animator)
        {
            this.animator = animator;
        }

        /// <summary>
        /// The same names always give the same state, so later calls add to what is registered.
        /// </summary>
        public MecanimState this[params string[] names]
        {
            get
            {
                string key = string.Join("|", names);
                MecanimState state;
                if (registered.TryGetValue(key, out state) == false)
                {
                    state = new MecanimState();
                    registered.Add(key, state);
                    for (int i = 0; i < names.Length; i++)
                    {
                        int hash = Animator.StringToHash(names[i]);
                        List<MecanimState> list;
                        if (byHash.TryGetValue(hash, out list) == false)
                        {
                            list = new List<MecanimState>();
                            byHash.Add(hash, list);
                        }
                        list.Add(state);
                    }
                }
                return state;
            }
        }

        // Binds the named Animator parameter to a value read every frame.
        public string this[Func<bool> getter] { set { bools[value] = getter; } }
        public string this[Func<int> getter] { set { ints[value] = getter; } }
        public string this[Func<float> getter] { set { floats[value] = getter; } }

        /// <summary>
        /// Pushes the parameters, then follows the current state: leaving one runs its
        /// TransitionOut, entering one (or restarting it) runs TransitionIn and Start, and every
        /// frame in it runs Update, At and After by normalized time.
        /// </summary>
        public void Update()
        {
            foreach (var pair in bools)
            {
                animator.SetBool(pair.Key, pair.Value());
            }
            foreach (var pair in ints)
            {
                animator.SetInteger(pair.Key, pair.Value());
            }
            foreach (var pair in floats)
            {
                animator.SetFloat(pair.Key, pair.Value());
            }

            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            if (started == false || info.fullPathHash != curHash || info.normalizedTime < curTime)
            {
                if (started)
                {
                    Run(curHash, s => s.Exit());
                }
                started = true;
                curHash = info.fullPathHash;
                Run(curHash, s => s.Enter());
            }
            curTime = info.normalizedTime;
            Run(curHash, s => s.Tick(info.normalizedTime));
        }

        void Run(int hash, Action<MecanimState> call)
        {
            List<MecanimState> list;
            if (byHash.TryGetValue(hash, out list))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    call(list[i]);
                }
            }
        }
    }

    /// <summary>
    /// What runs while the Animator is in one state. Every method returns the state, so calls
    /// chain; callbacks of one kind run in the order they were added.
    /// </summary>
    public class MecanimState
    {
        class Timed
        {
            public float time;
            public Action action;
            public bool done;
        }

        List<Action> transitionIns = new List<Action>();
        List<Action> starts = new List<Action>();
        List<Action> transitionOuts = new List<Action>();
        List<Action> updates = new List<Action>();
        List<Timed> ats = new List<Timed>();
        List<Timed> afters = new List<Timed>();

        /// <summary>
        /// Runs when the Animator moves into the state.
        /// </summary>
        public MecanimState TransitionIn(Action action)
        {
            transitionIns.Add(action);
            return this;
        }

        /// <summary>
        /// Runs when the state starts, after TransitionIn.
        /// </summary>
        public MecanimState Start(Action action)
        {
            starts.Add(action);
            return this;
        }

        /// <summary>
        /// Runs when the Animator leaves the state.
        /// </summary>
        public MecanimState TransitionOut(Action action)
        {
            transitionOuts.Add(action);
            return this;
        }

        /// <summary>
        /// Runs every frame in the state.
        /// </summary>
        public MecanimState Update(Action action)
        {
            updates.Add(action);
            return this;
        }

        /// <summary>
        /// Runs once each time the state passes the normalized time, for example 0.2 is a fifth of
        /// the clip.
        /// </summary>
        public MecanimState At(float normalizedTime, Action action)
        {
            ats.Add(new Timed { time = normalizedTime, action = action });
            return this;
        }

        /// <summary>
        /// Runs every frame from the normalized time on.
        /// </summary>
        public MecanimState After(float normalizedTime, Action action)
        {
            afters.Add(new Timed { time = normalizedTime, action = action });
            return this;
        }

        internal void Enter()
        {
            for (int i = 0; i < ats.Count; i++)
            {
                ats[i].done = false;
            }
            Call(transitionIns);
            Call(starts);
        }

        internal void Exit()
        {
            Call(transitionOuts);
        }

        internal void Tick(float normalizedTime)
        {
            Call(updates);
            for (int i = 0; i < ats.Count; i++)
            {
                if (ats[i].done == false && normalizedTime >= ats[i].time)
                {
                    ats[i].done = true;
                    ats[i].action();
                }
            }
            for (int i = 0; i < afters.Count; i++)
            {
                if (normalizedTime >= afters[i].time)
                {
                    afters[i].action();
                }
            }
        }

        static void Call(List<Action> actions)
        {
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i]();
            }
        }
    }
}
