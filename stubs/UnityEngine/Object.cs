// Stand-in for the Unity engine's object model: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;

        [NonSerialized] internal bool destroyed;
        internal readonly int id = ++lastId;

        public string name { get; set; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            return Engine.Clone(original, parent, position);
        }

        /// <summary>
        /// A game object goes at the end of the frame; an asset goes at once.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                Engine.destroyQueue.Add(g);
            }
            else if (o is not null)
            {
                o.destroyed = true;
            }
        }

        /// <summary>
        /// Only the destroyed flag is set here, with no OnDisable or OnDestroy call, unlike Unity,
        /// which runs those callbacks as it destroys the object.
        /// </summary>
        public static void DestroyImmediate(Object o) => o.destroyed = true;

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).Root.keep = true;

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        // A template is a prefab: no scene holds it, and it gets no calls.
        [NonSerialized] internal bool template;
        [NonSerialized] internal bool keep;

        public string tag = "Untagged";

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject Root => transform.parent == null ? this : transform.parent.gameObject.Root;

        internal bool TakesCalls => !destroyed && !Root.template && !Engine.loading;

        /// <summary>
        /// Only an exact name match is found here, unlike Unity, which also accepts a
        /// slash-separated hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);

            if (component is Behaviour b && b.Runs)
            {
                Engine.Call(b, "OnEnable");
            }

            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }

            return components.OfType<T>().Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()))
                .FirstOrDefault(c => c != null);
        }

        public void SendMessage(string methodName, object value = null) => Engine.Send(this, methodName, value);

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }

            if (!value)
            {
                Engine.Broadcast(this, "OnDisable");
            }

            activeSelf = value;

            if (value)
            {
                Engine.Broadcast(this, "OnEnable");
            }
        }
    }

    public class Component : Object
    {
        [field: NonSerialized] public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled)
                {
                    return;
                }

                bool live = gameObject.TakesCalls && gameObject.activeInHierarchy;

                if (live && !value)
                {
                    Engine.Call(this, "OnDisable");
                }

                isEnabled = value;

                if (live && value)
                {
                    Engine.Call(this, "OnEnable");
                }
            }
        }

        internal bool Runs => isEnabled && gameObject.TakesCalls && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public void Invoke(string method, float time) => Engine.Schedule(this, method, time, -1f);

        public void InvokeRepeating(string method, float time, float repeatRate) => Engine.Schedule(this, method, time, repeatRate);

        public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.target == this && i.method == method);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);

            if (coroutine.Step())
            {
                Engine.coroutines.Add(coroutine);
            }

            return coroutine;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

        /// <summary>
        /// Runs to the next yield; a yielded IEnumerator (a WWW) is waited on from the next frame.
        /// </summary>
        internal bool Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();

                if (!top.MoveNext())
                {
                    stack.Pop();
                }
                else
                {
                    if (top.Current is IEnumerator inner)
                    {
                        stack.Push(inner);
                    }

                    return true;
                }
            }

            return false;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        [field: NonSerialized] public Transform parent { get; private set; }

        /// <summary>
        /// World position: the parent's plus the local one (no rotation or scale).
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetSiblingIndex(int index)
        {
            // A root object is left in place here, unlike Unity, which reorders it among the
            // scene's root objects.
            if (parent != null)
            {
                parent.children.Remove(this);
                parent.children.Insert(Math.Min(index, parent.children.Count), this);
            }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;

            if (parent == null)
            {
                Engine.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }

            parent = newParent;

            if (parent == null)
            {
                Engine.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }

            if (worldPositionStays)
            {
                position = world;
            }
        }

        public void Translate(float x, float y, float z) => localPosition += new Vector3(x, y, z);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>
    /// Here this derives from Component, not Transform, so it has no parent, children or position,
    /// unlike Unity's RectTransform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Only the game object's tag and active state are checked here, not the camera's enabled
        /// flag, unlike Unity, which returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live().Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
