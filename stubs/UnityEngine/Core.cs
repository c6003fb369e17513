// Stand-in for the plain value types, logging, application and attribute parts of UnityEngine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context is ignored here; Unity uses it to highlight that object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Log10(float f) => (float)Math.Log10(f);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// Integers: min inclusive, max exclusive, as Unity's.
        /// </summary>
        public static int Range(int min, int max) => min >= max ? min : generator.Next(min, max);
    }

    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        /// <summary>
        /// t is not clamped here, so values outside 0 to 1 extrapolate; Unity's Lerp clamps t to
        /// that range.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) =>
            new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);

        /// <summary>
        /// Exact comparison here; Unity's Vector3 == treats vectors whose difference is below a
        /// small epsilon as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x}, {y}, {z})";
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);

        /// <summary>
        /// Exact per-channel comparison; Unity compares colours with the same small tolerance as
        /// its vectors.
        /// </summary>
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object other) => other is Color c && this == c;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Path.GetTempPath(), "Program", "persistent");

        public static bool isMobilePlatform => false;

        /// <summary>
        /// Where the save files go; the host may point it at another folder.
        /// </summary>
        public static string persistentDataPath
        {
            get { return dataPath; }
            set { dataPath = value; }
        }

        public static void Quit()
        {
            // Only sets Player.HasQuit, so the process goes on running; Unity closes the player
            // application here.
            Player.HasQuit = true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A hash of this machine's id, the same on every run here.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponent : Attribute
    {
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        public static bool isFinished => true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static string activeScene = "";
        internal static float LoadTime;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        /// <summary>
        /// Scenes are not written: a load destroys what was not kept across loads and records
        /// which scene is now loaded.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // The scene changes at once here, and any name is accepted; Unity's LoadScene
            // completes in the next frame and logs an error for a scene not in the build.
            foreach (var go in Player.LiveObjects())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                    Object.Destroy(go);
            }
            activeScene = sceneName;
            LoadTime = Time.time;
            Debug.Log("Scene loaded: " + sceneName);
        }

        internal static void Reset()
        {
            activeScene = "";
        }
    }
}
