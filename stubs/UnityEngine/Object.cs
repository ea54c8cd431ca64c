// Stand-in for the Unity engine's object model: objects, components, the scene tree and behaviours.
// Unity itself is not on these machines; this does what the game's scripts rely on (see design.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = Engine.Clone(source);
            clone.name = source.name + "(Clone)";
            Engine.Enable(clone);
            if (original is GameObject) return (T)(Object)clone;
            return (T)(Object)clone.components[source.components.IndexOf((Component)(Object)original)];
        }

        public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            // Here the root of a child is kept; Unity applies DontDestroyOnLoad only to root
            // objects and warns when given a child.
            go.transform.root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, prefab;
        public bool activeSelf { get; internal set; }
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            Engine.roots.Add(transform);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool InScene { get { GameObject root = transform.root.gameObject; return !root.prefab && !root.destroyed; } }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            if (!value) Engine.Disable(this);
            activeSelf = value;
            if (value) Engine.Enable(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.Attach(this);
            components.Add(c);
            if (!Engine.loading) Engine.Enable(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T found) return found;
            return default(T);
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
                if (child.gameObject.activeSelf && (found = child.gameObject.GetComponentInChildren<T>()) != null) return found;
            return default(T);
        }

        /// <summary>
        /// A message that no component answers is silently ignored; Unity's SendMessage with its
        /// default options logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (Component c in components.ToArray())
                Engine.Call(c, method, value);
        }

        public static GameObject Find(string name)
        {
            foreach (Transform t in Engine.All())
                if (t.gameObject.name == name && t.gameObject.activeInHierarchy) return t.gameObject;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        internal bool awoken, live;

        internal void Attach(GameObject go) { gameObject = go; name = go.name; }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Engine.Enable(gameObject); else Engine.DisableOne(this);
            }
        }
    }

    public class Collider : Component
    {
        [SerializeField] private bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
    }

    public class BoxCollider : Collider { }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool started;

        /// <summary>
        /// The coroutine starts even on an inactive object; Unity refuses with an error there.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName, null));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.stopped = true;
            coroutines.Clear();
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 localPos = Vector3.zero, scale = Vector3.one;
        [SerializeField] private Quaternion rotationValue = Quaternion.identity;
        private Transform parentValue;

        public Transform parent { get { return parentValue; } set { SetParent(value); } }
        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Quaternion localRotation { get { return rotationValue; } set { rotationValue = value; } }
        /// <summary>
        /// World rotation equals the local one here, ignoring parents, unlike Unity, which combines
        /// them.
        /// </summary>
        public Quaternion rotation { get { return rotationValue; } set { rotationValue = value; } }
        /// <summary>
        /// Parents' positions are only added; Unity also applies their rotation and scale.
        /// </summary>
        public Vector3 position { get { return parent == null ? localPos : parent.position + localPos; } }

        public Transform root { get { return parent == null ? this : parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        /// <summary>
        /// The local position, rotation and scale stay as they are; Unity's SetParent by default
        /// changes them so that the world position stays.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this); else Engine.roots.Remove(this);
            parentValue = newParent;
            if (parent != null) parent.children.Add(this); else Engine.roots.Add(this);
        }
    }
}
