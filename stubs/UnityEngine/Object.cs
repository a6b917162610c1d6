// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
                return;
            Engine.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            // Here the root of a child is moved to the kept scene; Unity keeps only root
            // GameObjects or components on them, and for a child it logs a warning that it works
            // only for roots.
            GameObject root = go.transform.root.gameObject;
            if (root.sceneData != null)
                root.ownScene = Engine.dontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.IsLive || !go.activeInHierarchy)
                    continue;
                if (go is T t)
                    found.Add(t);
                foreach (Component c in go.components)
                    if (c is T tc)
                        found.Add(tc);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, true, position, rotation);
        }

        /// <summary>
        /// Copies the original's GameObject with its children and all their components' fields;
        /// references into the copied hierarchy are pointed at the copy's own parts.
        /// </summary>
        static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> parts = source.Hierarchy();
            SceneData scene = parent != null ? parent.gameObject.sceneData : (Engine.buildScene ?? Engine.activeScene);
            foreach (GameObject part in parts)
            {
                GameObject copy = new GameObject(part == source ? part.name + "(Clone)" : part.name, scene, false);
                copy.tag = part.tag;
                copy.layer = part.layer;
                copy.activeSelfValue = part.activeSelf;
                map[part] = copy;
                foreach (Component c in part.components)
                {
                    // Every field is copied here, private and non-serialized ones too; Unity
                    // copies through serialization, so such fields in a Unity clone hold only
                    // their initial values.
                    Component cc = (Component)c.MemberwiseCloneObject();
                    cc.ResetEngineState(copy);
                    copy.components.Add(cc);
                    map[c] = cc;
                }
                copy.transform = (Transform)map[part.transform];
            }
            foreach (GameObject part in parts)
            {
                Transform t = part.transform;
                Transform tc = (Transform)map[t];
                if (part != source)
                    tc.Attach((Transform)map[t.parent]);
                else if (parent != null)
                    tc.SetParent(parent, false);
                foreach (Component c in ((GameObject)map[part]).components)
                    RemapFields(c, map);
            }
            GameObject root = (GameObject)map[source];
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            for (int i = 0; i < parts.Count; i++)
                Engine.objects.Add((GameObject)map[parts[i]]);
            root.AwakeHierarchy();
            return (T)map[original];
        }

        internal object MemberwiseCloneObject()
        {
            return MemberwiseClone();
        }

        static readonly HashSet<Type> engineTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform)
        };

        static void RemapFields(object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != null && !engineTypes.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType)
                        f.SetValue(target, Remap(f.GetValue(target), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value is Delegate || value is Type)
                return value;
            if (value is Object o)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                if (!type.GetElementType().IsValueType)
                    for (int i = 0; i < result.Length; i++)
                        result.SetValue(Remap(result.GetValue(i), map), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(Remap(item, map));
                return list;
            }
            // Other generic collections, such as a Dictionary, are copied shallowly here; Unity
            // does not serialize them, so a Unity clone gets only what the field initializer
            // makes.
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
                return Activator.CreateInstance(type, value);
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsValueType)
                            f.SetValue(copy, Remap(f.GetValue(copy), map));
                return copy;
            }
            return value;
        }
    }
}
