// Stand-in for the Unity engine: objects, components, coroutines, time, and the frame loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(copies);
            foreach (Object o in copies.Values)
                for (Type type = o.GetType(); type != null; type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(o) is Object value && copies.TryGetValue(value, out Object mapped))
                            field.SetValue(o, mapped);
            copy.name += "(Clone)";
            copy.transform.parent = null;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Here a copy gets Awake and Start only at the next Engine.Step, while Unity calls
            // Awake on an active copy during Instantiate itself.
            Engine.Add(copy);
            return copy;
        }

        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) =>
            Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        internal Object Clone(Dictionary<Object, Object> copies) => copies[this] = (Object)MemberwiseClone();
    }

    public enum FindObjectsSortMode { None }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> components = new();
        internal bool inScene;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => inScene && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Here this only sets a flag and sends no OnEnable or OnDisable, which Unity would send.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)Clone(copies);
            copy.components = components.Select(c => (Component)c.Clone(copies)).ToList();
            ((Transform)copies[transform]).children = transform.children.Select(c => c.gameObject.Copy(copies).transform).ToList();
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(coroutine);
            coroutine.Next();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public static void print(object message) => Console.WriteLine(message);
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal Func<bool> ready;
        internal bool done;

        internal void Next()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Log(e);
                done = true;
            }
            if (done) return;
            float time = Time.time, realtime = Engine.realtime;
            int frame = Engine.frame;
            ready = routine.Current switch
            {
                WaitForSeconds wait => () => Time.time >= time + wait.seconds,
                WaitForSecondsRealtime wait => () => Engine.realtime >= realtime + wait.seconds,
                Coroutine other => () => other.done,
                _ => () => Engine.frame > frame,
            };
        }
    }

    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }

    public class WaitForSecondsRealtime { internal float seconds; public WaitForSecondsRealtime(float seconds) => this.seconds = seconds; }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new();
        private Transform parentTransform;

        // Set by the host on new objects: their local values stay.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                Vector3 local = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position), scale = parent?.lossyScale ?? Vector3.one;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(Vector3 translation) => position += rotation * translation;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime, timeScale = 1;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor { public static CursorLockMode lockState; }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class HideInInspector : Attribute { }

    public class SerializeField : Attribute { }

    // The host's side, which Unity keeps out of the scripts' sight: the loaded scene, its builders, and the frame.
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new();
        public static string loadedScene;
        internal static readonly List<GameObject> scene = new();
        internal static readonly List<GameObject> destroyed = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static float realtime;
        internal static int frame;
        private static readonly HashSet<string> logged = new();

        public static void Load(string name)
        {
            foreach (GameObject g in scene.ToList()) Remove(g);
            coroutines.Clear();
            loadedScene = name;
            // The old scene is removed and the new one built at once, in mid-frame, while Unity's
            // SceneManager.LoadScene completes the load in the next frame.
            scenes[name]();
        }

        // Takes a built object out of the scene, to be instantiated as a prefab.
        public static GameObject Prefab(GameObject root)
        {
            Remove(root);
            return root;
        }

        public static void Step(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            realtime += seconds;
            frame++;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            // Here FixedUpdate and the physics step run exactly once per Step, with that frame's
            // deltaTime. Unity runs them on a fixed timestep, zero or more times per frame.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled)) Send(b, "FixedUpdate");
            Physics.Step();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled)) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (!c.done && c.ready()) c.Next();
            }
            coroutines.RemoveAll(c => c.done);
            InputSystem.InputSystem.actions.EndFrame();
            foreach (GameObject g in destroyed) Remove(g);
            destroyed.Clear();
        }

        internal static void Add(GameObject root)
        {
            foreach (GameObject g in root.Tree())
            {
                g.inScene = true;
                scene.Add(g);
            }
        }

        static void Remove(GameObject root)
        {
            foreach (GameObject g in root.Tree())
            {
                g.inScene = false;
                scene.Remove(g);
            }
        }

        static MonoBehaviour[] Behaviours() => Object.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None);

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            try
            {
                if (b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args) is IEnumerator routine)
                    b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        // As Unity's console does with its Collapse on: each error once.
        internal static void Log(Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim();
            if (logged.Add(text)) Console.Error.WriteLine(text);
        }
    }
}
