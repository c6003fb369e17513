// Stand-in for the Unity player loop: the host calls Player.Step() once a frame. It runs Start,
// Update, the coroutines and the end-of-frame destroys, and holds the host's side of Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Player
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Seconds that each Step adds to Time.time.
        /// </summary>
        public static float DeltaTime = 1f / 60f;

        /// <summary>
        /// Set by Application.Quit; the host ends when it sees it.
        /// </summary>
        public static bool HasQuit { get; internal set; }

        public static void Step()
        {
            // Time advances by the fixed DeltaTime each step, unlike Unity, which uses the
            // measured length of the frame.
            Time.BeginFrame(DeltaTime);

            RunStarts();

            // Only Update runs each frame, and FixedUpdate and LateUpdate are never called here,
            // unlike in Unity's player loop.
            foreach (var behaviour in ActiveBehaviours())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled && !behaviour.isDestroyed)
                    Call(behaviour, "Update");
            }

            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.lastFrame < Time.frameCount && coroutine.IsReady)
                    coroutine.Advance();
            }
            coroutines.RemoveAll(c => c.done);

            FlushDestroys();
            Input.EndFrame();
        }

        /// <summary>
        /// Steps until the condition holds, at most maxFrames times; returns whether it held.
        /// </summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                Step();
            return condition();
        }

        /// <summary>
        /// Destroys every object and clears the frame state, as a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList())
            {
                if (go.transform.parent == null)
                    DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Input.Reset();
            HasQuit = false;
            SceneManagement.SceneManager.Reset();
        }

        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void ReleaseKey(KeyCode key) => Input.Release(key);
        public static void PressButton(string buttonName) => Input.PressButton(buttonName, true);
        public static void ReleaseButton(string buttonName) => Input.PressButton(buttonName, false);
        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;
        public static void SetTouches(params Touch[] touches) => Input.touches = touches;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static List<GameObject> LiveObjects()
        {
            return objects.Where(o => !o.isDestroyed).ToList();
        }

        private static List<Behaviour> ActiveBehaviours()
        {
            return objects.Where(o => !o.isDestroyed && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Behaviour>()).ToList();
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var toStart = ActiveBehaviours().Where(b => b.awoken && !b.started && b.enabled).ToList();
                if (toStart.Count == 0)
                    return;
                foreach (var behaviour in toStart)
                {
                    if (behaviour.started || behaviour.isDestroyed || !behaviour.isActiveAndEnabled)
                        continue;
                    behaviour.started = true;
                    if (Call(behaviour, "Start") is IEnumerator routine && behaviour is MonoBehaviour mono)
                        StartCoroutine(mono, routine);
                }
            }
        }

        internal static object Call(Component component, string methodName)
        {
            var type = component.GetType();
            if (!methods.TryGetValue((type, methodName), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, methodName)] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                // An exception from Awake, Start, Update or any other message propagates out of
                // Step here and ends the frame, unlike Unity, which logs it and goes on with the
                // other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Awake the first time the component is in an active object, then OnEnable if enabled.
        /// </summary>
        internal static void Awaken(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Call(component, "Awake");
            }
            if (component is Behaviour behaviour && behaviour.enabled && !component.isDestroyed && component.gameObject.activeInHierarchy)
                Call(component, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var component in go.components.ToList())
            {
                if (!component.isDestroyed)
                    Awaken(component);
            }
            foreach (var child in go.transform.children.ToList())
                Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var component in go.components.ToList())
            {
                if (component is Behaviour behaviour && behaviour.enabled && behaviour.awoken && !behaviour.isDestroyed)
                    Call(component, "OnDisable");
                if (component is MonoBehaviour mono)
                    StopCoroutines(mono);
            }
            foreach (var child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour, bool enabled)
        {
            if (enabled)
                Awaken(behaviour);
            else if (behaviour.awoken)
                Call(behaviour, "OnDisable");
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.isDestroyed || obj.isPendingDestroy)
                return;
            obj.isPendingDestroy = true;
            pendingDestroy.Add(obj);
        }

        private static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var obj in batch)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.isDestroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                DestroyTree(go);
                go.transform.SetParent(null);
            }
            else if (obj is Component component)
            {
                if (component is Behaviour behaviour && behaviour.isActiveAndEnabled && behaviour.awoken)
                    Call(component, "OnDisable");
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.isDestroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var component in go.components.ToList())
                DestroyComponent(component);
            foreach (var child in go.transform.children.ToList())
                DestroyTree(child.gameObject);
            go.isDestroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component component)
        {
            if (component.isDestroyed)
                return;
            if (component is MonoBehaviour mono)
                StopCoroutines(mono);
            if (component.awoken)
                Call(component, "OnDestroy");
            component.isDestroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new ArgumentNullException(nameof(routine));
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines.Where(c => c.owner == (object)owner).ToList())
                coroutine.Stop();
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine: a stack of iterators, the innermost on top.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        internal bool done;
        internal int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool IsReady
        {
            get
            {
                switch (waitingOn)
                {
                    case Coroutine other: return other.done;
                    case AsyncOperation operation: return operation.isDone;
                    // Any other yielded value, such as a WaitForSeconds, resumes the coroutine on
                    // the next frame, unlike Unity, where WaitForSeconds waits for its time to
                    // pass.
                    default: return true;
                }
            }
        }

        internal void Stop()
        {
            done = true;
        }

        internal void Advance()
        {
            lastFrame = Time.frameCount;
            waitingOn = null;
            while (!done)
            {
                bool moved;
                try
                {
                    moved = stack.Peek().MoveNext();
                }
                catch
                {
                    done = true;
                    // The coroutine's exception is rethrown out of Step, unlike Unity, which logs
                    // it, ends only that coroutine and continues the frame.
                    throw;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        done = true;
                    continue;
                }
                var current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                if (current is Coroutine || current is AsyncOperation)
                {
                    if (IsReady)
                        continue;
                }
                return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected internal set; }
    }
}
