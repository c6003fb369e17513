/*
 * Interface whose members match Unity's Time and Input members by name, so code can read time,
 * keys, axes, mouse and touch through an instance instead of the static classes.
 */
using UnityEngine;

public interface IUnityService
{
    float realtimeSinceStartup { get; }
    int renderedFrameCount { get; }
    int frameCount { get; }
    float timeScale { get; }
    float maximumParticleDeltaTime { get; }
    float smoothDeltaTime { get; }
    float maximumDeltaTime { get; }
    int captureFramerate { get; }
    float fixedDeltaTime { get; }
    float unscaledDeltaTime { get; }
    float fixedUnscaledTime { get; }
    float unscaledTime { get; }
    float fixedTime { get; }

    float deltaTime { get; }
    float timeSinceLevelLoad { get; }
    float time { get; }
    float fixedUnscaledDeltaTime { get; }
    bool inFixedTimeStep { get; }

    /// <summary>
    /// Input state for keys, touches, mouse position and scroll; the methods below match Input's
    /// per-frame queries.
    /// </summary>
    bool anyKey { get; }
    bool anyKeyDown { get; }
    int touchCount { get; }
    Vector2 mouseScrollDelta { get; }
    Vector3 mousePosition { get; }

    float GetAxis(string axisName);
    float GetAxisRaw(string axisName);
    bool GetButton(string buttonName);
    bool GetButtonDown(string buttonName);
    bool GetButtonUp(string buttonName);
    bool GetKey(KeyCode key);
    bool GetKeyDown(KeyCode key);
    bool GetKeyUp(KeyCode key);
    bool GetMouseButton(int button);
    bool GetMouseButtonDown(int button);
    bool GetMouseButtonUp(int button);
    Touch GetTouch(int index);
}
