/*
 * Routes time and input reads through the static Service, which starts as DefaultUnityService.
 * That class forwards to UnityEngine.Time and UnityEngine.Input. Each static member reads Service
 * on every call, so assigning another IUnityService redirects every caller at once, InputContext
 * among them, from its next read. Only part of what DefaultUnityService offers can be reached
 * through these static members.
 */
using UnityEngine;

/// <summary>
/// Static access to time and input through a replaceable IUnityService, so that code reading them
/// can be driven by another service.
/// </summary>
public static class UnityService
{
    /// <summary>
    /// Every member dereferences Service, so a null here makes each read throw a
    /// NullReferenceException.
    /// </summary>
    public static IUnityService Service { get; set; } = new DefaultUnityService();

    public static float time => Service.time;
    public static float realtimeSinceStartup => Service.realtimeSinceStartup;
    public static bool anyKeyDown => Service.anyKeyDown;
    public static int touchCount => Service.touchCount;

    public static float GetAxis(string axisName) => Service.GetAxis(axisName);
    public static bool GetButton(string buttonName) => Service.GetButton(buttonName);
    public static bool GetButtonDown(string buttonName) => Service.GetButtonDown(buttonName);
    public static bool GetButtonUp(string buttonName) => Service.GetButtonUp(buttonName);
    public static bool GetKey(KeyCode key) => Service.GetKey(key);
    public static bool GetKeyDown(KeyCode key) => Service.GetKeyDown(key);
    public static bool GetKeyUp(KeyCode key) => Service.GetKeyUp(key);
    /// <summary>
    /// index must be below touchCount; Unity's Input.GetTouch throws for an index out of range.
    /// </summary>
    public static Touch GetTouch(int index) => Service.GetTouch(index);
}

/// <summary>
/// Hands every member to the member of UnityEngine.Time or UnityEngine.Input of the same name.
/// </summary>
public class DefaultUnityService : IUnityService
{
    /// <summary>
    /// Real time, which keeps running whatever timeScale is, unlike time and deltaTime.
    /// </summary>
    public float realtimeSinceStartup => Time.realtimeSinceStartup;
    public int renderedFrameCount => Time.renderedFrameCount;
    public int frameCount => Time.frameCount;
    public float timeScale => Time.timeScale;
    public float maximumParticleDeltaTime => Time.maximumParticleDeltaTime;
    public float smoothDeltaTime => Time.smoothDeltaTime;
    public float maximumDeltaTime => Time.maximumDeltaTime;
    public int captureFramerate => Time.captureFramerate;
    public float fixedDeltaTime => Time.fixedDeltaTime;
    /// <summary>
    /// The unscaled values ignore timeScale, so they keep advancing while timeScale is 0.
    /// </summary>
    public float unscaledDeltaTime => Time.unscaledDeltaTime;
    public float fixedUnscaledTime => Time.fixedUnscaledTime;
    public float unscaledTime => Time.unscaledTime;
    public float fixedTime => Time.fixedTime;
    public float deltaTime => Time.deltaTime;
    public float timeSinceLevelLoad => Time.timeSinceLevelLoad;
    public float time => Time.time;
    public float fixedUnscaledDeltaTime => Time.fixedUnscaledDeltaTime;
    public bool inFixedTimeStep => Time.inFixedTimeStep;

    public bool anyKey => Input.anyKey;
    public bool anyKeyDown => Input.anyKeyDown;
    public int touchCount => Input.touchCount;
    public Vector2 mouseScrollDelta => Input.mouseScrollDelta;
    public Vector3 mousePosition => Input.mousePosition;

    /// <summary>
    /// GetAxis returns the smoothed value and GetAxisRaw the value with no smoothing.
    /// </summary>
    public float GetAxis(string axisName) => Input.GetAxis(axisName);
    public float GetAxisRaw(string axisName) => Input.GetAxisRaw(axisName);
    public bool GetButton(string buttonName) => Input.GetButton(buttonName);
    /// <summary>
    /// The Down and Up forms are true only in the frame of the change, while GetButton and GetKey
    /// stay true as long as the button or key is held.
    /// </summary>
    public bool GetButtonDown(string buttonName) => Input.GetButtonDown(buttonName);
    public bool GetButtonUp(string buttonName) => Input.GetButtonUp(buttonName);
    public bool GetKey(KeyCode key) => Input.GetKey(key);
    public bool GetKeyDown(KeyCode key) => Input.GetKeyDown(key);
    public bool GetKeyUp(KeyCode key) => Input.GetKeyUp(key);
    public bool GetMouseButton(int button) => Input.GetMouseButton(button);
    public bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);
    public bool GetMouseButtonUp(int button) => Input.GetMouseButtonUp(button);
    public Touch GetTouch(int index) => Input.GetTouch(index);
}
