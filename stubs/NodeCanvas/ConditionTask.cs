// Stand-in for NodeCanvas's ConditionTask: a task that answers true or false when checked.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class ConditionTask : Task
    {
        protected virtual bool OnCheck()
        {
            return true;
        }

        internal bool Check(Component owner, IBlackboard bb)
        {
            return Bind(owner, bb) && OnCheck();
        }
    }

    [Serializable]
    public abstract class ConditionTask<T> : ConditionTask where T : Component
    {
        // The owner's component of type T.
        public T agent { get; private set; }

        internal override void SetAgent(Component owner)
        {
            agent = owner.GetComponent<T>();
        }
    }
}
