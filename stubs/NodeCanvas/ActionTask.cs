// Stand-in for NodeCanvas's ActionTask: a task that runs over frames until it calls EndAction.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class ActionTask : Task
    {
        private float startTime;
        private bool succeeded;

        public bool isRunning { get; private set; }

        // Seconds since the action started, in scaled time.
        public float elapsedTime
        {
            get
            {
                return isRunning ? Time.time - startTime : 0f;
            }
        }

        protected virtual void OnExecute()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnPause()
        {
        }

        public void EndAction()
        {
            EndAction(true);
        }

        public void EndAction(bool success)
        {
            if (!isRunning)
            {
                return;
            }
            isRunning = false;
            succeeded = success;
            OnStop();
        }

        // One tick: OnExecute when the action starts, then OnUpdate while it runs. Returns null
        // while it is still running, otherwise whether it succeeded.
        internal bool? Execute(Component owner, IBlackboard bb)
        {
            if (!isRunning)
            {
                if (!Bind(owner, bb))
                {
                    return false;
                }
                isRunning = true;
                startTime = Time.time;
                OnExecute();
            }
            if (isRunning)
            {
                OnUpdate();
            }
            if (isRunning)
            {
                return null;
            }
            return succeeded;
        }

        // Ends a running action from outside, as a stopped graph does.
        internal void Interrupt()
        {
            if (isRunning)
            {
                isRunning = false;
                succeeded = false;
                OnStop();
            }
        }
    }

    [Serializable]
    public abstract class ActionTask<T> : ActionTask where T : Component
    {
        // The owner's component of type T.
        public T agent { get; private set; }

        internal override void SetAgent(Component owner)
        {
            agent = owner.GetComponent<T>();
        }
    }
}
