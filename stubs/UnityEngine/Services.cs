// Stand-ins for Unity's engine services and assets that the game's scripts call: Time, Screen,
// Input, Debug, PlayerPrefs (kept in a file the host names), Resources (TextAssets beside the
// assemblies), Application.OpenURL and Handheld.Vibrate (logged), AudioSource (remembers what it
// plays), placeholder AudioClip/Sprite/Material, MeshRenderer, Canvas, Camera with a perspective
// projection, and Physics.Raycast against box colliders. Nothing is rendered or heard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Fixed at 0.02 and read-only, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        /// <summary>The pointer in screen pixels; the host moves it.</summary>
        public static Vector3 mousePosition { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, int> values;

        /// <summary>The file that Save writes and the first read loads; the host chooses it.</summary>
        public static string filePath
        {
            get => path;
            set { path = value; values = null; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (path != null && File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] kv = line.Split('\t');
                            values[kv[0]] = int.Parse(kv[1]);
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save()
        {
            if (path == null)
                return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in Values)
                lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(path, lines);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>A TextAsset from Resources/PATH.txt beside the assemblies, else null.</summary>
        public static Object Load(string path)
        {
            // Only PATH.txt is looked for, so any other asset gives null, unlike Unity, which
            // loads every asset type and reads TextAssets from other extensions such as .json or
            // .bytes.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>Every clip played with PlayOneShot, in order.</summary>
        [NonSerialized] public List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => oneShots.Add(oneShot);
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source?.name + " (Instance)"; if (source != null) color = source.color; }
        public void CopyPropertiesFromMaterial(Material source) => color = source.color;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] Material instance;

        /// <summary>The renderer's own material, made from the shared one on first use.</summary>
        public Material material => instance ??= new Material(sharedMaterial);
    }

    public class Canvas : Behaviour { }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider on the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (GameObject go in Player.objects)
            {
                BoxCollider box = go.GetComponent<BoxCollider>();
                if (box == null || !go.activeInHierarchy)
                    continue;
                Vector3 o = go.transform.InverseTransformPoint(ray.origin);
                Vector3 d = go.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
                // near starts at 0, so a ray that starts inside a box hits it at distance 0,
                // unlike Unity, whose Raycast ignores colliders containing the origin.
                float near = 0, far = float.MaxValue;
                bool missed = false;
                for (int axis = 0; axis < 3 && !missed; axis++)
                {
                    float oa = Axis(o, axis) - Axis(box.center, axis), da = Axis(d, axis), half = Axis(box.size, axis) / 2;
                    if (Math.Abs(da) < 1e-9f)
                    {
                        missed = Math.Abs(oa) > half;
                        continue;
                    }
                    float t1 = (-half - oa) / da, t2 = (half - oa) / da;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    missed = near > far;
                }
                if (!missed && near < hit.distance)
                    hit = new RaycastHit { collider = box, distance = near, point = ray.origin + ray.direction * near };
            }
            return hit.collider != null;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                // The first camera on an active object wins, unlike Unity, which picks the camera
                // tagged MainCamera.
                foreach (GameObject go in Player.objects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && go.activeInHierarchy)
                        return cam;
                }
                return null;
            }
        }

        float TanHalf => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        /// <summary>x and y in pixels from the bottom left, z the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float sx = v.x / (v.z * TanHalf * aspect), sy = v.y / (v.z * TanHalf);
            return new Vector3((sx + 1) / 2 * Screen.width, (sy + 1) / 2 * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float sx = p.x / Screen.width * 2 - 1, sy = p.y / Screen.height * 2 - 1;
            return new Ray(transform.position, transform.rotation * new Vector3(sx * TanHalf * aspect, sy * TanHalf, 1));
        }
    }
}
