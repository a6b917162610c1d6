// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A script: gets the messages by name, runs Invokes and coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal override void ResetEngineState(GameObject owner)
        {
            base.ResetEngineState(owner);
            awoken = false;
            started = false;
        }

        /// <summary>Enabled on an active object of a loaded scene.</summary>
        internal bool IsRunning
        {
            get { return !destroyed && enabled && gameObject.IsLive && gameObject.activeInHierarchy; }
        }

        /// <summary>Invokes run on a disabled script too, while its object is active.</summary>
        internal bool IsCallable
        {
            get { return !destroyed && gameObject.IsLive && gameObject.activeInHierarchy; }
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                SendMessageByName("Awake");
            }
            if (enabled && !destroyed)
                SendMessageByName("OnEnable");
        }

        /// <summary>
        /// The method of that name declared nearest the most derived class, public or private.
        /// </summary>
        static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo found;
            if (messageCache.TryGetValue((type, name), out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            messageCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the message if this script has it; a returned IEnumerator runs as a coroutine.</summary>
        internal void SendMessageByName(string name, object value = null)
        {
            MethodInfo m = FindMessage(GetType(), name);
            if (m == null)
                return;
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            object result = Engine.Call(m, this, args);
            if (result is IEnumerator routine)
                StartCoroutine(routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new InvokeEntry { owner = this, methodName = methodName, due = Time.timeAsDouble + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new InvokeEntry { owner = this, methodName = methodName, due = Time.timeAsDouble + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(e => e.owner == this && e.methodName == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Exists(e => e.owner == this && e.methodName == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Run(routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = FindMessage(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Run((IEnumerator)m.Invoke(this, null));
        }

        Coroutine Run(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.MoveNext();
            return c;
        }

        /// <summary>
        /// Only the Coroutine handle is accepted here; Unity's StopCoroutine also takes the
        /// IEnumerator or the method name.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.ToArray())
                if (c.owner == this)
                    c.Stop();
        }
    }
}
