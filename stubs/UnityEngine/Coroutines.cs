// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine; the engine resumes it when what it yielded is over.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, FixedUpdate, EndOfFrame }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Wait wait;
        int yieldFrame;
        int yieldFixedStep;
        double resumeAt;
        Coroutine waitingFor;
        AsyncOperation waitingOperation;

        internal bool IsDue()
        {
            switch (wait)
            {
                case Wait.FixedUpdate:
                    return Engine.fixedStepCount > yieldFixedStep;
                // Due at the first check after the yield, with no wait for the frame to finish
                // rendering, unlike Unity, which resumes such a coroutine only after the frame is
                // rendered.
                case Wait.EndOfFrame:
                    return true;
            }
            if (Time.frameCount <= yieldFrame)
                return false;
            if (waitingFor != null)
                return waitingFor.done;
            if (waitingOperation != null)
                return waitingOperation.isDone;
            return Time.timeAsDouble >= resumeAt - Engine.Epsilon;
        }

        internal void MoveNext()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            object current = routine.Current;
            wait = Wait.Frame;
            yieldFrame = Time.frameCount;
            yieldFixedStep = Engine.fixedStepCount;
            resumeAt = 0;
            waitingFor = null;
            waitingOperation = null;
            if (current is WaitForSeconds seconds)
                resumeAt = Time.timeAsDouble + seconds.seconds;
            else if (current is WaitForFixedUpdate)
                wait = Wait.FixedUpdate;
            else if (current is WaitForEndOfFrame)
                wait = Wait.EndOfFrame;
            else if (current is Coroutine nested)
                waitingFor = nested;
            else if (current is AsyncOperation operation)
                waitingOperation = operation;
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
