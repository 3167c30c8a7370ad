// Stand-in for the Unity engine (not Unity itself): game objects, components, behaviours,
// coroutines and the frame loop, with the behaviour Rio4's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        // A deep copy of the hierarchy: each copy has its own components and its own event listeners,
        // and references inside the copied hierarchy point at the copies.
        public static GameObject Instantiate(GameObject original)
        {
            // The copies get no Awake or OnEnable here, which Unity sends to the behaviours of an
            // instantiated active object.
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Events.UnityEventBase e) f.SetValue(c, e.Clone());
                        else if (value is List<UI.Dropdown.OptionData> options) f.SetValue(c, new List<UI.Dropdown.OptionData>(options));
                        else if (value != null && map.TryGetValue(value, out object mapped)) f.SetValue(c, mapped);
                    }
                }
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            copy.activeSelfValue = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            RectTransform from = (RectTransform)original.transform, to = (RectTransform)copy.transform;
            to.localScale = from.localScale; to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta; to.anchoredPosition = from.anchoredPosition; to.offsetMax = from.offsetMax;
            foreach (Component c in original.components.Skip(1))
            {
                Component cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in from.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Unlike Unity, which defers Destroy to the end of the frame and sends OnDisable and
        /// OnDestroy, this stub destroys at once through DestroyImmediate and sends neither
        /// message.
        /// </summary>
        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                obj.destroyed = true;
                return;
            }
            go.transform.SetParent(null);
            Engine.roots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        /// <summary>
        /// A new object gets a RectTransform here, where Unity gives a plain Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform { gameObject = this });
            Engine.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool active { get { return activeInHierarchy; } }

        internal void Attach(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            Attach(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            List<GameObject> tree = Tree().ToList();
            List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy == before[i]) continue;
                foreach (MonoBehaviour mb in tree[i].components.OfType<MonoBehaviour>().Where(b => b.enabled))
                {
                    Engine.Call(mb, before[i] ? "OnDisable" : "OnEnable");
                }
            }
        }

        IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject g in child.gameObject.Tree()) yield return g;
            }
        }

        // From the roots, '/' between levels, active objects only.
        public static GameObject Find(string path)
        {
            // A name without '/' is matched only against root objects here, while Unity searches
            // every active object for it.
            string[] names = path.Split('/');
            GameObject found = Engine.roots.FirstOrDefault(g => g.name == names[0] && g.activeInHierarchy);
            for (int i = 1; i < names.Length && found != null; i++)
            {
                Transform child = found.transform.children.FirstOrDefault(t => t.name == names[i] && t.gameObject.activeInHierarchy);
                found = child == null ? null : child.gameObject;
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Quaternion rotation;

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Over children active or not.
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string n in path.Split('/'))
            {
                found = found.children.FirstOrDefault(t => t.name == n);
                if (found == null) return null;
            }
            return found;
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parent = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (!gameObject.destroyed) Engine.roots.Add(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 offsetMax;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitingFor;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            if (Engine.Step(c)) Engine.coroutines.Add(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(c => c.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    // The frame loop, driven by the host (the scene and its player): Start once before a behaviour's first
    // Update, Update every frame on active, enabled behaviours, then coroutines. Exceptions are logged and the loop goes on.
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        public static void Reset()
        {
            roots = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            Input.Reset();
            EventSystems.EventSystem.current = new EventSystems.EventSystem();
        }

        // A behaviour shown but not started yet starts in the next frame, as in Unity.
        public static bool pending { get { return coroutines.Count > 0 || Input.pending || behaviours.Any(b => !b.started && Running(b)); } }

        static bool Running(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>
        /// Awake is never sent here, though Unity sends it before Start, and coroutines keep
        /// stepping after their owner is deactivated or destroyed, where Unity stops them.
        /// </summary>
        public static void Frame()
        {
            Input.NextFrame();
            List<MonoBehaviour> running = behaviours.Where(Running).ToList();
            foreach (MonoBehaviour b in running.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in running) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (coroutines.Contains(c) && !Step(c)) coroutines.Remove(c);
            }
        }

        // Runs frames until no request, coroutine or Start is pending; false when the time limit passed first.
        public static bool RunUntilIdle(double seconds = 20)
        {
            Stopwatch clock = Stopwatch.StartNew();
            do
            {
                Frame();
                if (!pending) return true;
                Thread.Sleep(1);
            } while (clock.Elapsed.TotalSeconds < seconds);
            return false;
        }

        internal static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // One step of a coroutine when what it waits for is over; false once it has ended.
        internal static bool Step(Coroutine c)
        {
            // WaitForSeconds is timed here by the wall clock rather than Unity's scaled game time,
            // and a yielded Coroutine or IEnumerator is not waited on but resumed next frame like
            // any other value.
            if (c.waitingFor is CustomYieldInstruction wait && wait.keepWaiting) return true;
            if (c.waitingFor is WaitForSeconds seconds && DateTime.UtcNow < seconds.until) return true;
            try
            {
                if (!c.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            c.waitingFor = c.routine.Current;
            return true;
        }
    }
}
