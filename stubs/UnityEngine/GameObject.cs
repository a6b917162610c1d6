// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        /// <summary>
        /// Unity also has RequireReceiver, valued 0, and it is the default of Unity's SendMessage
        /// overloads.
        /// </summary>
        DontRequireReceiver = 1
    }

    /// <summary>
    /// An object of a scene (or a prefab template): active state, tag, layer and components; the
    /// children hang under its transform.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal SceneData ownScene;
        internal bool activeSelfValue = true;

        /// <summary>
        /// A plain field that takes any string. In Unity, setting a tag that is not defined in the
        /// tag manager throws.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// No range is checked here. Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, Engine.buildScene ?? Engine.activeScene)
        {
        }

        internal GameObject(string name, SceneData scene, bool withTransform = true)
        {
            this.name = name;
            ownScene = scene;
            if (withTransform)
            {
                transform = new Transform();
                transform.gameObject = this;
                components.Add(transform);
                Engine.objects.Add(this);
            }
        }

        public Transform transform { get; internal set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>The scene of the root object; null for a prefab template.</summary>
        internal SceneData sceneData
        {
            get { return transform.root.gameObject.ownScene; }
        }

        /// <summary>In a loaded scene (not a template, not destroyed): gets messages and is found.</summary>
        internal bool IsLive
        {
            get
            {
                if (destroyed)
                    return false;
                SceneData scene = sceneData;
                return scene != null && scene.isLoaded;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            List<GameObject> parts = Hierarchy();
            bool[] before = parts.ConvertAll(p => p.activeInHierarchy).ToArray();
            activeSelfValue = value;
            if (!IsLive)
                return;
            for (int i = 0; i < parts.Count; i++)
            {
                if (before[i] == parts[i].activeInHierarchy)
                    continue;
                foreach (Component c in parts[i].components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed)
                        continue;
                    if (value)
                        mb.Activate();
                    else
                    {
                        if (mb.awoken && mb.enabled)
                            mb.SendMessageByName("OnDisable");
                        Engine.StopAll(mb);
                    }
                }
            }
        }

        /// <summary>Awake and OnEnable for the behaviours of an active hierarchy that got none yet.</summary>
        internal void AwakeHierarchy()
        {
            if (!IsLive)
                return;
            foreach (GameObject part in Hierarchy())
                if (part.activeInHierarchy)
                    foreach (Component c in part.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.awoken)
                            mb.Activate();
        }

        /// <summary>This object and all below it, parents before children.</summary>
        internal List<GameObject> Hierarchy()
        {
            List<GameObject> list = new List<GameObject>();
            AddHierarchy(transform, list);
            return list;
        }

        static void AddHierarchy(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children)
                AddHierarchy(child, list);
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
                Engine.StopAll(c);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
                return MakeRectTransform();
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type requiredType in required.types)
                    if (GetComponent(requiredType) == null)
                        AddComponent(requiredType);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            c.Added();
            if (c is MonoBehaviour mb && IsLive && activeInHierarchy)
                mb.Activate();
            return c;
        }

        RectTransform MakeRectTransform()
        {
            if (transform is RectTransform existing)
                return existing;
            Transform old = transform;
            RectTransform rt = new RectTransform();
            rt.gameObject = this;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.parentValue = old.parentValue;
            if (old.parentValue != null)
                old.parentValue.children[old.parentValue.children.IndexOf(old)] = rt;
            rt.children = old.children;
            foreach (Transform child in rt.children)
                child.parentValue = rt;
            components[components.IndexOf(old)] = rt;
            old.destroyed = true;
            transform = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject part in Hierarchy())
                if (part.activeInHierarchy)
                    list.AddRange(part.GetComponents<T>());
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is never read and the object's active state is not checked.
            // Unity logs an error under RequireReceiver when no behaviour has the method, and
            // sends no message to an inactive object.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    mb.SendMessageByName(methodName, value);
        }
    }

    /// <summary>A part attached to a GameObject.</summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            // This stub has only a getter. Unity's Component.tag can also be set, which sets the
            // tag of its GameObject.
            get { return gameObject.tag; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        /// <summary>Called once the component is attached, before Awake; for stand-ins that need their object.</summary>
        internal virtual void Added()
        {
        }

        /// <summary>A copy made by Instantiate starts afresh on its new object.</summary>
        internal virtual void ResetEngineState(GameObject owner)
        {
            gameObject = owner;
            destroyed = false;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.IsLive && gameObject.activeInHierarchy)
                    mb.SendMessageByName(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && gameObject.activeInHierarchy; }
        }
    }
}
