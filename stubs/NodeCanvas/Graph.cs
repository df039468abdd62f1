// Stand-in for NodeCanvas's Graph: what an owner starts, updates each frame and stops, with its agent and blackboard.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class Graph
    {
        public Component agent { get; private set; }
        public IBlackboard blackboard { get; private set; }
        public bool isRunning { get; private set; }

        /// <summary>
        /// No start hook runs in this stub, unlike NodeCanvas, whose StartGraph calls
        /// OnGraphStarted on the graph.
        /// </summary>
        public void StartGraph(Component agent, IBlackboard blackboard)
        {
            this.agent = agent;
            this.blackboard = blackboard;
            isRunning = true;
        }

        public void UpdateGraph()
        {
            if (isRunning)
            {
                OnGraphUpdate();
            }
        }

        public void Stop()
        {
            if (isRunning)
            {
                isRunning = false;
                OnGraphStopped();
            }
        }

        protected abstract void OnGraphUpdate();

        protected abstract void OnGraphStopped();
    }
}
