// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, MonoBehaviour):
// hierarchy activation, Instantiate cloning with references re-pointed inside the clone, Destroy,
// and the destroyed-equals-null rule. The player loop that drives them is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string ownName;
        public virtual string name { get => ownName; set => ownName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && this == null;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>Removed at the end of the frame.</summary>
        public static void Destroy(Object obj) => Player.destroyQueue.Add(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c && !c.destroyed)
            {
                if (c is MonoBehaviour mb)
                    mb.Disable();
                // Any component is removed here, a Transform included, and no OnDestroy message is
                // sent here or in DestroyTree, unlike Unity, which refuses to destroy a Transform
                // and calls OnDestroy.
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (obj != null)
                obj.destroyed = true;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (Player.loaded && copy.activeInHierarchy)
                copy.ActivateTree();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect)
                ((RectTransform)copy.transform).sizeDelta = rect.sizeDelta;
            foreach (Component c in source.components)
                if (!(c is Transform))
                    map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>Copies every field not marked NonSerialized, re-pointing references into the clone.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // For a MonoBehaviour the walk stops before Behaviour, so enabled is not copied and a
            // disabled behaviour clones as enabled, unlike Unity.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields lacking SerializeField are copied too, and lists and other
                    // non-Object references are shared with the original, unlike Unity, which
                    // clones only serialized fields and gives the clone its own lists.
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0)
                        continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        value = mapped;
                    f.SetValue(to, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool isPrefab;
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform))
                    AddComponent(t);
            Player.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (Player.loaded && !isPrefab && activeInHierarchy && c is MonoBehaviour mb)
                mb.Enable();
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return null;
        }

        /// <summary>The first live GameObject with this name, as Unity's GameObject.Find.</summary>
        public static GameObject Find(string name) => Player.objects.Find(go => go.name == name && go.activeInHierarchy);

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            // A method that no behaviour has is passed over silently, unlike Unity's SendMessage,
            // which by default logs an error when nothing receives it.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb)
                    mb.Message(methodName);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!Player.loaded || isPrefab)
                return;
            if (!was && activeInHierarchy)
                ActivateTree();
            else if (was && !activeInHierarchy)
                DeactivateTree();
        }

        internal void ActivateTree()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && activeInHierarchy)
                    mb.Enable();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    child.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb)
                    mb.Disable();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DeactivateTree();
        }

        internal void DestroyTree()
        {
            if (destroyed)
                return;
            DeactivateTree();
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            transform.SetParent(null, false);
            destroyed = true;
            foreach (Component c in components)
                c.destroyed = true;
            Player.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it false calls no OnDisable and Update still runs, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        [NonSerialized] internal bool awoken, onEnabled, started;

        /// <summary>Calls a message such as Awake or Update, found by name at any access level.</summary>
        internal void Message(string name)
        {
            Type type = GetType();
            if (!messages.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, name)] = m;
            }
            try
            {
                m?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                // The exception leaves the message call and then Player.Frame, unlike Unity, which
                // logs it and goes on with the frame.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Message("Awake");
            }
            if (enabled && !onEnabled && !destroyed && gameObject.activeInHierarchy)
            {
                onEnabled = true;
                Message("OnEnable");
            }
        }

        internal void Disable()
        {
            Player.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this) && c.Stop());
            if (onEnabled)
            {
                onEnabled = false;
                Message("OnDisable");
            }
        }

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
                return c;
            }
            Player.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine c)
        {
            c.Stop();
            Player.coroutines.Remove(c);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int frame, fixedStep;
        internal float resumeAt;

        internal bool Stop() => done = true;

        /// <summary>Runs to the next yield and notes what it waits for.</summary>
        internal void Step()
        {
            if (done)
                return;
            bool more = routine.MoveNext();
            if (!more || done)
            {
                done = true;
                Player.coroutines.Remove(this);
                return;
            }
            // Player.Frame resumes only null, WaitForSeconds, WaitForEndOfFrame and
            // WaitForFixedUpdate. Any other yielded value, such as a nested Coroutine, leaves the
            // routine waiting for good, unlike Unity.
            wait = routine.Current;
            frame = Player.frameCount + (Player.inEndOfFrame && wait is WaitForEndOfFrame ? 1 : 0);
            fixedStep = Player.fixedSteps;
            if (wait is WaitForSeconds w)
                resumeAt = Time.time + w.seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
