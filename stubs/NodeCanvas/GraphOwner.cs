// Stand-in for NodeCanvas's GraphOwner: the component that runs a graph on its game object, ticking it each Update.
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class GraphOwner : MonoBehaviour
    {
        // The blackboard the graph's tasks use; the one on this game object when left empty.
        public Blackboard blackboard;

        public abstract bool isRunning { get; }

        public abstract void StartBehaviour();

        public abstract void StopBehaviour();
    }

    public abstract class GraphOwner<T> : GraphOwner where T : Graph, new()
    {
        public T graph = new T();

        public override bool isRunning
        {
            get
            {
                return graph.isRunning;
            }
        }

        public override void StartBehaviour()
        {
            if (blackboard == null)
            {
                blackboard = GetComponent<Blackboard>();
            }
            graph.StartGraph(this, blackboard);
        }

        public override void StopBehaviour()
        {
            graph.Stop();
        }

        protected void Update()
        {
            graph.UpdateGraph();
        }

        // A disabled owner stops its graph, so a running action gets its OnStop.
        protected void OnDisable()
        {
            graph.Stop();
        }
    }
}
