// Stand-in for the game engine's MonoBehaviour (UnityEngine): script base with invokes and coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Calls the named method after time seconds of game time, even while disabled.
        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1f });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke()
        {
            EngineHost.invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        // Runs the routine up to its first yield now, and on from there in later frames.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    internal class Invocation
    {
        public MonoBehaviour owner;
        public string method;
        public float due;
        public float rate;
    }

    // A running routine: a stack of nested enumerators and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int steppedFrame = -1;
        internal bool done;

        internal bool Ready
        {
            get
            {
                if (steppedFrame == EngineHost.FrameCount)
                {
                    return false;
                }
                if (waitFor is WaitForSeconds)
                {
                    return Time.time >= resumeAt;
                }
                if (waitFor is Coroutine other)
                {
                    return other.done;
                }
                if (waitFor is WWW www)
                {
                    return www.isDone;
                }
                return true;
            }
        }

        internal void Step()
        {
            steppedFrame = EngineHost.FrameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    EngineHost.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                waitFor = top.Current;
                if (waitFor is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (waitFor is WaitForSeconds wait)
                {
                    resumeAt = Time.time + wait.seconds;
                }
                return;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // A web request with no network: it ends on a later frame with an error.
    public class WWW
    {
        /// <summary>
        /// Every request fails whatever the url, unlike the real WWW, which fetches it and also
        /// offers text, bytes and other results that this class lacks.
        /// </summary>
        public WWW(string url)
        {
            EngineHost.Later(() =>
            {
                error = "Cannot resolve destination host: " + url;
                isDone = true;
            });
        }

        public bool isDone { get; private set; }

        public string error { get; private set; }
    }
}
