// Stand-in for the Unity player loop: the host builds its scene objects, calls LoadScene once, then
// runs frames. Each frame: scaled time, fixed steps (WaitForFixedUpdate), Start of new
// behaviours, Update, coroutines (null, WaitForSeconds), end of frame (WaitForEndOfFrame), then
// the objects that Destroy marked are removed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 60f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static bool loaded, inEndOfFrame;
        internal static int frameCount, fixedSteps;
        static float fixedTime;

        /// <summary>Marks a GameObject as an asset that is only cloned, never run.</summary>
        public static T MakePrefab<T>(T root) where T : Component
        {
            MarkPrefab(root.gameObject);
            return root;
        }

        static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
                MarkPrefab(child.gameObject);
        }

        /// <summary>Awake and OnEnable of every behaviour on an active object, as a scene load does.</summary>
        public static void LoadScene()
        {
            loaded = true;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.activeSelf)
                    go.ActivateTree();
        }

        /// <summary>Destroys everything and starts time again, for a new scene in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    go.DestroyTree();
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            loaded = false;
            frameCount = fixedSteps = 0;
            fixedTime = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                fixedSteps++;
                Resume(c => c.wait is WaitForFixedUpdate && c.fixedStep < fixedSteps);
            }
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.onEnabled && !mb.started)
                {
                    mb.started = true;
                    mb.Message("Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
                if (mb.onEnabled && mb.started)
                    mb.Message("Update");
            Resume(c => (c.wait == null && c.frame < frameCount) || (c.wait is WaitForSeconds && Time.time >= c.resumeAt));
            inEndOfFrame = true;
            Resume(c => c.wait is WaitForEndOfFrame && c.frame <= frameCount);
            inEndOfFrame = false;
            foreach (Object obj in destroyQueue.ToArray())
                Object.DestroyImmediate(obj);
            destroyQueue.Clear();
        }

        public static void Run(float seconds)
        {
            for (int n = Mathf.CeilToInt(seconds / FrameTime - 0.001f); n > 0; n--)
                Frame();
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb)
                        list.Add(mb);
            return list;
        }

        static void Resume(System.Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && ready(c))
                    c.Step();
        }
    }
}
