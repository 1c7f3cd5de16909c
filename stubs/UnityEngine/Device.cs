// Stand-in for the Unity engine's device, input and physics side (Time, Debug, Application, Screen,
// Handheld, Input, Camera, Physics2D and the components it finds, LineRenderer, GUILayout) and for
// the Android bridge (AndroidJavaClass). Nothing is drawn and no physics is simulated: a
// Rigidbody2D keeps what is set on it, and a raycast finds the active collider under a point.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.Frame * Engine.FrameTime; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float fixedDeltaTime { get { return Engine.FrameTime; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            Console.WriteLine("line {0} to {1}", start, end);
        }
    }

    public enum SystemLanguage
    {
        English
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>Ends the start after the command that quits.</summary>
        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.QuitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static float dpi { get { return Engine.Dpi; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("(vibrate)");
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>One finger, set by the start.</summary>
    public static class Input
    {
        public static int touchCount { get { return Engine.Touch.HasValue ? 1 : 0; } }
        public static Vector3 mousePosition { get { return Engine.Touch ?? Vector2.zero; } }

        public static Touch GetTouch(int index)
        {
            return new Touch { position = Engine.Touch.Value };
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && Engine.Touch.HasValue;
        }
    }

    public class Camera : Behaviour
    {
        static readonly Camera mainCamera = new Camera();

        public static Camera main { get { return mainCamera; } }

        /// <summary>The screen and the world are one to one.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 d = point - (Vector2)transform.position;
            return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.y) <= size.y / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: the active collider under the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D
            {
                collider = Engine.components.OfType<Collider2D>().FirstOrDefault(c => c.isActiveAndEnabled && c.OverlapPoint(origin))
            };
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
            Console.WriteLine("gui: " + text);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    /// <summary>No Android here: the stand-in device answers the one plug-in class the game names.</summary>
    public class AndroidJavaClass
    {
        static readonly string[] suFolders = { "/system/bin", "/system/xbin", "/system/sbin", "/sbin", "/bin", "/usr/bin", "/usr/sbin", "/su/bin" };
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T CallStatic<T>(string methodName)
        {
            if (className == "com.soldefen.rootutil.RootUtil" && methodName == "isDeviceRooted")
                return (T)(object)suFolders.Any(folder => File.Exists(Path.Combine(folder, "su")));
            throw new InvalidOperationException(string.Format("No Java class {0} with {1} on this device", className, methodName));
        }
    }
}
