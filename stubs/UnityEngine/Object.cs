// Stand-in for the Unity engine's object model: objects, game objects, components and their
// lifecycle, driven frame by frame by Player. Not Unity; only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool isDestroyed;
        internal bool isPendingDestroy;
        internal bool keepOnLoad;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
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

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.isDestroyed;
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
                return this == o;
            return other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// The copy keeps the original's name unchanged, unlike Unity, which adds (Clone) to the
        /// name of the copied root.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Prefab.Clone(original);
        }

        public static void Destroy(Object obj)
        {
            Player.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Here the root of a child object is marked, unlike Unity, which keeps only root game
            // objects across scene loads and logs a warning for any other.
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Player.LiveObjects().SelectMany(go => go.components.Cast<Object>().Prepend(go))
                .Where(o => o is T && !o.isDestroyed && (!(o is Component c) || c.gameObject.activeInHierarchy)).Cast<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private bool active = true;

        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            this.isAsset = isAsset;
            transform = new Transform();
            transform.gameObjectRef = this;
            components.Add(transform);
            if (!isAsset)
                Player.Register(this);
        }

        public bool activeSelf => active;

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        public bool activeInHierarchy => active && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy)
                Player.Activate(this);
            else if (wasActive && !activeInHierarchy)
                Player.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = Prefab.Construct(type);
            component.gameObjectRef = this;
            components.Add(component);
            if (activeInHierarchy)
                Player.Awaken(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.isDestroyed)
                    return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.isDestroyed);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.isDestroyed).OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(result, includeInactive);
            return result.ToArray();
        }

        private void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeSelf)
                return;
            result.AddRange(GetComponents<T>());
            foreach (var child in transform.children)
                child.gameObject.Collect(result, includeInactive);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;

        public override string name
        {
            get { return gameObjectRef.name; }
            set { gameObjectRef.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentRef;

        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value); }
        }

        public Transform root => parentRef == null ? this : parentRef.root;
        public void SetParent(Transform newParent)
        {
            parentRef?.children.Remove(this);
            parentRef = newParent;
            newParent?.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(t => t.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                    Player.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;

        internal void SetEnabledSilently(bool value)
        {
            isEnabled = value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This starts the routine even on an inactive object, unlike Unity, which refuses and
            // logs an error when the game object is inactive.
            return Player.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only the constructor runs here, unlike Unity, which also calls Awake and OnEnable on
            // a newly created ScriptableObject.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
