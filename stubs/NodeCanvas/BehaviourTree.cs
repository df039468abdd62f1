// Stand-in for NodeCanvas's BehaviourTree and BehaviourTreeOwner: a tree kept as one sequence of tasks the host adds, run again from the top each time it ends.
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
    [Serializable]
    public class BehaviourTree : Graph
    {
        public List<Task> tasks = new List<Task>();

        private int current;

        // Goes on through the tasks in order: a condition that fails or an action that fails
        // ends the pass, an action still running holds the tree until the next update, and a
        // pass that ends starts again from the first task on the next update.
        protected override void OnGraphUpdate()
        {
            while (current < tasks.Count)
            {
                ActionTask action = tasks[current] as ActionTask;
                bool success;
                if (action != null)
                {
                    bool? result = action.Execute(agent, blackboard);
                    if (result == null)
                    {
                        return;
                    }
                    success = result.Value;
                }
                else
                {
                    success = ((ConditionTask)tasks[current]).Check(agent, blackboard);
                }
                if (!success)
                {
                    break;
                }
                current++;
            }
            current = 0;
        }

        protected override void OnGraphStopped()
        {
            if (current < tasks.Count)
            {
                ActionTask action = tasks[current] as ActionTask;
                if (action != null)
                {
                    action.Interrupt();
                }
            }
            current = 0;
        }
    }

    public class BehaviourTreeOwner : GraphOwner<BehaviourTree>
    {
    }
}
