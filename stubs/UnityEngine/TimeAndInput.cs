// Stand-in for UnityEngine.Time and UnityEngine.Input: time advances by Player.Step, and input is
// what the host pressed through Player.
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static int renderedFrameCount => frameCount;
        public static float timeScale { get; set; } = 1f;
        public static float maximumParticleDeltaTime { get; set; } = 0.03f;
        /// <summary>
        /// Gives the raw deltaTime, unlike Unity, which smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int captureFramerate { get; set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime => deltaTime;
        public static float fixedUnscaledTime => time;
        public static float unscaledTime => time;
        public static float fixedTime => time;
        public static float timeSinceLevelLoad => time - SceneManagement.SceneManager.LoadTime;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static bool inFixedTimeStep => false;

        /// <summary>
        /// Neither timeScale nor maximumDeltaTime affects the delta here, unlike Unity, which
        /// scales deltaTime by timeScale and caps it at maximumDeltaTime.
        /// </summary>
        internal static void BeginFrame(float delta)
        {
            frameCount++;
            deltaTime = delta;
            time += delta;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        private static readonly HashSet<string> buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> buttonsUp = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Touch[] touches = new Touch[0];

        public static bool anyKey => held.Count > 0 || buttonsHeld.Count > 0;
        public static bool anyKeyDown => down.Count > 0 || buttonsDown.Count > 0;
        public static int touchCount => touches.Length;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        /// <summary>
        /// Always zero in this stub, unlike Unity, which reports the pointer position.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;

        /// <summary>
        /// An axis with no value set gives 0, and an unknown button gives false, unlike Unity,
        /// which throws for names not set up in the input manager. GetAxisRaw also returns this
        /// same value, with no difference from smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => buttonsHeld.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Touch GetTouch(int index) => touches[index];

        internal static void Press(KeyCode key)
        {
            if (held.Add(key))
                down.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            if (held.Remove(key))
                up.Add(key);
        }

        internal static void PressButton(string buttonName, bool pressed)
        {
            if (pressed && buttonsHeld.Add(buttonName))
                buttonsDown.Add(buttonName);
            else if (!pressed && buttonsHeld.Remove(buttonName))
                buttonsUp.Add(buttonName);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            for (int i = 0; i < touches.Length; i++)
            {
                if (touches[i].phase == TouchPhase.Began)
                    touches[i].phase = TouchPhase.Stationary;
            }
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            buttonsHeld.Clear();
            axes.Clear();
            touches = new Touch[0];
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
