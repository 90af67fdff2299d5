// A stand-in for the Unity engine: time, logging, input, cameras, physics, audio, assets, events, UI and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at a thirtieth of a second in this stub, unlike Unity, where deltaTime is the
        /// measured length of the last frame.
        /// </summary>
        public const float deltaTime = 1f / 30;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum KeyCode { Space = 32 }

    public static class Input
    {
        internal static HashSet<object> down = new HashSet<object>();
        internal static bool held;
        internal static float mouseX, mouseY;

        public static Vector3 mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetMouseButton(int button) => down.Contains(button) || (held && button == 1);
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, which reports the actual window size.
        /// </summary>
        public const int width = 1920;
        public const int height = 1080;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;

        /// <summary>
        /// Returns the first camera on any active object in this stub, unlike Unity, whose
        /// Camera.main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        // A perspective ray from the camera through a point on the screen
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360);
            var d = new Vector3((position.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height, (position.y / Screen.height * 2 - 1) * h, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Component
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        // The nearest active sphere on a layer in the mask within the distance
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default;
            foreach (var sphere in Object.FindObjectsOfType<SphereCollider>())
            {
                Vector3 offset = sphere.transform.position - ray.origin;
                float along = Vector3.Dot(offset, ray.direction);
                float inside = along * along - Vector3.Dot(offset, offset) + sphere.radius * sphere.radius;
                float distance = along - (float)Math.Sqrt(Math.Max(inside, 0));
                if ((layerMask & (1 << sphere.gameObject.layer)) != 0 && inside >= 0 && along >= 0 && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.collider = sphere;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Silent: a blank placeholder for a recording
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        double end;

        public bool isPlaying => Engine.time < end;

        public void Play()
        {
            end = Engine.time + clip.length;
            Console.WriteLine("Audio: " + clip.name);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Application
    {
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        // A copy whose listeners on copied objects call the copies
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(d => d.Target is Object o && map.TryGetValue(o, out var to) ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public Events.UnityEvent onClick;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void Add(string name, Action build) => scenes[name] = build;

        // The scene is built at the end of the frame
        public static void LoadScene(string sceneName)
        {
            if (scenes.ContainsKey(sceneName))
            {
                Engine.pendingScene = sceneName;
            }
            else
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            }
        }

        internal static void Build(string sceneName)
        {
            Engine.Clear();
            Engine.building = true;
            Engine.Safe(scenes[sceneName]);
            Engine.building = false;
            foreach (var root in Engine.objects.Where(g => g.parent == null).ToArray())
            {
                root.Refresh();
            }
        }
    }
}
