// Stand-in for NodeCanvas's Task: the base of action and condition tasks, bound to its owner's agent and blackboard.
using System;
using System.Reflection;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class Task
    {
        private bool initialized;

        protected virtual string info
        {
            get
            {
                return GetType().Name;
            }
        }

        // Runs once, the first time the task is bound to an agent. A returned text is an error
        // and fails the task.
        protected virtual string OnInit()
        {
            return null;
        }

        internal virtual void SetAgent(Component owner)
        {
        }

        // Binds the task before it runs: its BBParameter fields (made when empty, as the inspector
        // would) to the blackboard, then the agent, then OnInit the first time.
        internal bool Bind(Component owner, IBlackboard bb)
        {
            for (Type t = GetType(); t != typeof(Task); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(BBParameter).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    BBParameter parameter = (BBParameter)field.GetValue(this);
                    if (parameter == null)
                    {
                        parameter = (BBParameter)Activator.CreateInstance(field.FieldType);
                        field.SetValue(this, parameter);
                    }
                    parameter.bb = bb;
                }
            }
            SetAgent(owner);
            if (!initialized)
            {
                initialized = true;
                string error = OnInit();
                if (error != null)
                {
                    initialized = false;
                    Debug.LogError(info + ": " + error, owner);
                    return false;
                }
            }
            return true;
        }
    }
}
