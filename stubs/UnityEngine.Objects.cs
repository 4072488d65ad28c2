// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// MonoBehaviour and coroutines), so the game's scripts run outside Unity. Engine drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object obj) => !IsNull(obj);

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        static bool IsNull(Object obj) => obj is null || obj.destroyed;

        /// <summary>
        /// Copies the original's GameObject with its children and components into the active scene.
        /// References that point inside the copied hierarchy point at the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = source.Copy(copies);
            foreach (var pair in copies)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, (Component)pair.Value, copies);
                }
            }
            if (copy.Live && copy.activeInHierarchy)
            {
                copy.Wake();
            }
            return (T)copies[original];
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Like Unity, only serialized fields are copied.
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsNotSerialized)
                        continue;
                    object value = field.GetValue(from);
                    if (value is Object reference && copies.TryGetValue(reference, out Object copy))
                    {
                        value = copy;
                    }
                    field.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// Destroys the GameObject at the end of the frame, with OnDisable and OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject is accepted here, because a Component fails this cast, whereas
            // Unity's Destroy given a component removes just that component.
            Engine.toDestroy.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.Root.sceneName = Engine.DontDestroyOnLoadScene;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// The scene a root object belongs to; null for a prefab.
        /// </summary>
        internal string sceneName = Engine.sceneName;
        bool active = true;

        public string tag;

        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform in this stub, whereas Unity gives a new
            // GameObject a plain Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Scene scene => new Scene { name = Root.sceneName };

        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        /// <summary>
        /// Gets messages: in a scene, not a prefab, and not while its scene is being built.
        /// </summary>
        internal bool Live => !destroyed && !Engine.loading && Root.sceneName != null;

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws for
            // an undefined tag.
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy && o.Root.sceneName != null).ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (Live && activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.Wake();
            }
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class
        {
            // This search also reaches inactive children, while Unity's GetComponentInChildren
            // skips inactive objects unless told to include them.
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            var found = new List<T>();
            CollectActive(found);
            return found.ToArray();
        }

        void CollectActive<T>(List<T> found)
        {
            if (!activeInHierarchy)
                return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectActive(found);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!Live)
                return;
            if (!wasActive && activeInHierarchy)
            {
                Wake();
            }
            else if (wasActive && !activeInHierarchy)
            {
                Sleep();
            }
        }

        /// <summary>
        /// Awake and OnEnable down the active hierarchy.
        /// </summary>
        internal void Wake()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (activeInHierarchy)
                {
                    behaviour.Wake();
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.Wake();
                }
            }
        }

        void Sleep()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Sleep();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Sleep();
                }
            }
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            if (Live && activeInHierarchy)
            {
                Sleep();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
            {
                if (behaviour.awoken)
                {
                    behaviour.Send("OnDestroy");
                }
            }
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            transform.parent = null;
            Engine.objects.Remove(this);
        }

        /// <summary>
        /// A copy of this hierarchy without messages; copies maps each original object to its copy.
        /// </summary>
        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            // The copy keeps the original's name, whereas Unity adds a (Clone) suffix to the name
            // of an instantiated object.
            var copy = new GameObject(name) { tag = tag, active = active };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)transform).sizeDelta;
            foreach (Component component in components.Skip(1))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType());
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copies).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() where T : class => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                // Setting the parent here keeps localPosition, so the world position moves,
                // whereas Unity's parent setter keeps the world position.
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added here, whereas Unity also applies the parent's
            // rotation and scale when it works out a world position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>
    /// Messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit) are found by
    /// name, private ones included.
    /// </summary>
    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool isEnabled;
        internal bool started;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (!isEnabled && gameObject.activeInHierarchy)
            {
                isEnabled = true;
                Send("OnEnable");
            }
        }

        internal void Sleep()
        {
            if (!isEnabled)
                return;
            isEnabled = false;
            Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this));
            Send("OnDisable");
        }

        internal void Send(string message)
        {
            Type type = GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a message is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// Runs the routine to its first yield at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object, but this stub starts and
            // steps it whether or not the object is active.
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.coroutines.Remove(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.coroutines.RemoveAll(c => c.routine == routine);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        object wait;
        int frame;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            Engine.coroutines.Remove(this);
            try
            {
                if (!routine.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            wait = routine.Current;
            frame = Engine.frameCount;
            if (wait is WaitForEndOfFrame && Engine.endedFrame == Engine.frameCount)
            {
                frame++;
            }
            resumeAt = wait is WaitForSeconds delay ? Time.time + delay.seconds
                : wait is WaitForSecondsRealtime realDelay ? Time.realtime + realDelay.seconds : 0;
            Engine.coroutines.Add(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame)
                return endOfFrame && Engine.frameCount >= frame;
            return !endOfFrame && Engine.frameCount > frame && (wait is WaitForSecondsRealtime ? Time.realtime : Time.time) >= resumeAt;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
