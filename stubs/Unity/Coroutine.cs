// Stand-in for Unity's coroutines and yield instructions: null, WaitForSeconds, WaitForEndOfFrame,
// CustomYieldInstruction, AsyncOperation and nested IEnumerator/Coroutine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// In this stub this is a plain event that Complete raises synchronously. Unity raises it
        /// on the next frame and calls a handler added after completion at once, which never
        /// happens here.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        object waitingOn;
        float resumeAt;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Runs(IEnumerator r)
        {
            return ReferenceEquals(routine, r);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>Resumes the routine if what it waits for is over; endOfFrame is the pass after LateUpdate.</summary>
        internal void Resume(bool endOfFrame)
        {
            if (done || (waitingOn is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && steppedFrame == Time.frameCount))
            {
                return;
            }
            switch (waitingOn)
            {
                case WaitForSeconds _ when Time.time < resumeAt:
                case Coroutine c when !c.done:
                case AsyncOperation op when !op.isDone:
                case IEnumerator e when e.MoveNext():
                    return;
            }
            Step();
        }

        internal void Step()
        {
            bool more;
            steppedFrame = Time.frameCount;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                UnityHost.Report(e);
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            waitingOn = routine.Current;
            if (waitingOn is WaitForSeconds w)
            {
                resumeAt = Time.time + w.seconds;
            }
            else if (waitingOn is IEnumerator nested && !(waitingOn is CustomYieldInstruction))
            {
                waitingOn = owner.StartCoroutine(nested);
            }
        }
    }
}
