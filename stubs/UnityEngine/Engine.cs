// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in (not Unity API): one static world that the host builds,
    /// steps frame by frame and resets between tests.
    /// </summary>
    public static class Engine
    {
        public static float frameTime = 0.02f;

        internal const double Epsilon = 1e-5;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static SceneData buildScene;
        internal static SceneData dontDestroyScene;
        internal static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static List<Action> pendingSceneOps = new List<Action>();
        internal static List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static int fixedStepCount;
        static double fixedAccumulator;

        // Only the scenes: what the host set before its first object (layers, their matrix) holds.
        static Engine()
        {
            NewScenes();
        }

        static void NewScenes()
        {
            scenes.Clear();
            dontDestroyScene = new SceneData("DontDestroyOnLoad") { isLoaded = true };
            activeScene = new SceneData("Host") { isLoaded = true };
            scenes.Add(activeScene);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
                go.MarkDestroyed();
            objects.Clear();
            NewScenes();
            buildScene = null;
            sceneBuilders.Clear();
            pendingSceneOps.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            invokes.Clear();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            fixedStepCount = 0;
            fixedAccumulator = 0;
            Input.Reset();
            LayerMask.Reset();
            Random.InitState(0);
            Physics.ResetState();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                OneFrame();
        }

        public static void Run(float seconds)
        {
            double end = Time.unscaledTimeAsDouble + seconds - Epsilon;
            while (Time.unscaledTimeAsDouble < end)
                OneFrame();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Time.unscaledTimeAsDouble + maxSeconds - Epsilon;
            while (Time.unscaledTimeAsDouble < end)
            {
                OneFrame();
                if (done())
                    return true;
            }
            return done();
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name, (SceneData)null);
            return go;
        }

        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        static void OneFrame()
        {
            Time.BeginFrame(frameTime);
            Input.BeginFrame();

            List<Action> ops = new List<Action>(pendingSceneOps);
            pendingSceneOps.Clear();
            foreach (Action op in ops)
                op();

            // Start comes before an object's first physics step, and again for what the fixed steps made.
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - Epsilon && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                fixedStepCount++;
                Time.inFixedStep = true;
                SendToStarted("FixedUpdate");
                // Coroutines waiting on the fixed step resume here, ahead of Physics.Simulate. In
                // Unity, a yield of WaitForFixedUpdate resumes after the internal physics update
                // and its trigger and collision messages.
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            RunStarts();

            SendToStarted("Update");

            UnityEngine.AI.NavMeshAgent.UpdateAgents(Time.deltaTime);

            RunInvokes();
            ResumeCoroutines(Coroutine.Wait.Frame);

            SendToStarted("LateUpdate");

            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            Input.EndFrame();
        }

        static void SendToStarted(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.IsRunning)
                    mb.SendMessageByName(message);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.awoken && mb.IsRunning)
                {
                    mb.started = true;
                    mb.SendMessageByName("Start");
                }
            }
        }

        /// <summary>Every MonoBehaviour of the live objects, in creation order (a snapshot).</summary>
        internal static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb)
                        list.Add(mb);
            }
            return list;
        }

        static void RunInvokes()
        {
            List<InvokeEntry> due = invokes.FindAll(e => e.due <= Time.timeAsDouble + Epsilon);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (InvokeEntry e in due)
            {
                if (!invokes.Contains(e))
                    continue;
                if (e.repeat > 0)
                    e.due += e.repeat;
                else
                    invokes.Remove(e);
                if (e.owner.IsCallable)
                    e.owner.SendMessageByName(e.methodName);
            }
        }

        static void ResumeCoroutines(Coroutine.Wait kind)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.wait != kind || !coroutines.Contains(c))
                    continue;
                if (!c.IsDue())
                    continue;
                c.MoveNext();
            }
        }

        static void RunDestroys()
        {
            while (true)
            {
                int index = pendingDestroys.FindIndex(p => p.Value <= Time.timeAsDouble + Epsilon);
                if (index < 0)
                    break;
                Object target = pendingDestroys[index].Key;
                pendingDestroys.RemoveAt(index);
                DestroyNow(target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null)
                return;
            if (target is GameObject go)
            {
                List<GameObject> hierarchy = go.Hierarchy();
                bool live = go.IsLive;
                if (live)
                {
                    foreach (GameObject part in hierarchy)
                        if (part.activeInHierarchy)
                            foreach (Component c in part.components.ToArray())
                                if (c is MonoBehaviour mb && mb.awoken && mb.enabled)
                                    mb.SendMessageByName("OnDisable");
                    foreach (GameObject part in hierarchy)
                        foreach (Component c in part.components.ToArray())
                            if (c is MonoBehaviour mb && mb.awoken)
                                mb.SendMessageByName("OnDestroy");
                }
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                foreach (GameObject part in hierarchy)
                {
                    part.MarkDestroyed();
                    objects.Remove(part);
                }
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour mb && mb.awoken && component.gameObject.IsLive)
                {
                    if (mb.enabled && component.gameObject.activeInHierarchy)
                        mb.SendMessageByName("OnDisable");
                    mb.SendMessageByName("OnDestroy");
                }
                // A Transform is removed here like any other component, which leaves the object
                // without one. Unity refuses to destroy a Transform and logs an error instead.
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                StopAll(component);
            }
        }

        /// <summary>Drops the coroutines and Invokes that the behaviour owns.</summary>
        internal static void StopAll(Component owner)
        {
            foreach (Coroutine c in coroutines.FindAll(c => c.owner == (object)owner))
                c.Stop();
            invokes.RemoveAll(e => e.owner == (object)owner);
        }

        internal static void LoadSceneNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData scene in scenes.ToArray())
                    UnloadSceneNow(scene);
            }
            SceneData data = new SceneData(name) { isLoaded = true };
            scenes.Add(data);
            if (mode == LoadSceneMode.Single || activeScene == null)
                activeScene = data;
            Action build;
            if (sceneBuilders.TryGetValue(name, out build))
            {
                SceneData before = buildScene;
                buildScene = data;
                try
                {
                    build();
                }
                finally
                {
                    buildScene = before;
                }
            }
        }

        internal static void UnloadSceneNow(SceneData scene)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.sceneData == scene && !go.destroyed)
                    DestroyNow(go);
            scene.isLoaded = false;
            scenes.Remove(scene);
            if (activeScene == scene)
                activeScene = scenes.Count > 0 ? scenes[0] : null;
        }

        /// <summary>Runs a message and reports an exception the way the engine does: logged, not thrown.</summary>
        internal static object Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }
    }

    /// <summary>A pending Invoke or InvokeRepeating.</summary>
    internal class InvokeEntry
    {
        public MonoBehaviour owner;
        public string methodName;
        public double due;
        public double repeat;
    }
}
