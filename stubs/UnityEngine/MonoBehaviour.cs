// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and yield instructions. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(IEnumerator routine) { coroutines.Find(c => c.routine == routine)?.Stop(); }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                c.Stop();
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        object waitingOn;
        double until;
        int frame;
        Coroutine child, waiter;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Advance()
        {
            frame = Time.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Report(e);
                more = false;
            }
            if (!more)
            {
                Stop();
                if (waiter != null && !waiter.done && waiter.waitingOn == this)
                    waiter.Advance();
                return;
            }
            waitingOn = routine.Current;
            child = null;
            if (waitingOn is IEnumerator nested && !(waitingOn is CustomYieldInstruction))
                waitingOn = child = owner.StartCoroutine(nested);
            if (waitingOn is Coroutine c)
                c.waiter = this;
            else if (waitingOn is WaitForSeconds w)
                until = Time.time + w.seconds;
        }

        bool Ready()
        {
            switch (waitingOn)
            {
                case Coroutine c: return c.done;
                case WaitForSeconds _: return Time.time >= until;
                case AsyncOperation a: return a.isDone;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Networking.UnityWebRequest r: return r.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            if (!done && frame != Time.frameCount && Ready())
                Advance();
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            child?.Stop();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal virtual void Tick() { }
    }
}
