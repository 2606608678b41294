// Stand-in for the Unity engine's host loop: frames, lifecycle calls, Invoke, coroutines, scenes, input and animation events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s, so deltaTime is that times timeScale, while Unity
        /// measures each real frame's length.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Animator animator, float due, string message)> clipEvents = new List<(Animator, float, string)>();
        internal static HashSet<(int, int)> contacts = new HashSet<(int, int)>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool loading;
        internal static float unscaledTime;

        /// <summary>
        /// Where sounds, music, logs, opened URLs and ads are printed.
        /// </summary>
        public static TextWriter Out = Console.Out;

        /// <summary>
        /// Set by Application.Quit: the host loop ends.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        public static void Print(string line) => Out.WriteLine(line);

        public static void Press(KeyCode key) => nextDown.Add(key);

        public static void Release(KeyCode key) => nextUp.Add(key);

        /// <summary>
        /// Takes a host-built object out of the scene as a prefab: its copies are live, it is not.
        /// </summary>
        public static GameObject Prefab(GameObject template)
        {
            roots.Remove(template);
            template.template = true;
            return template;
        }

        /// <summary>
        /// Forgets every object, timer, key and scene, as a new start of the program does.
        /// </summary>
        public static void Reset()
        {
            roots.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            clipEvents.Clear();
            contacts.Clear();
            keysDown.Clear();
            keysUp.Clear();
            nextDown.Clear();
            nextUp.Clear();
            SceneManager.scenes.Clear();
            SceneManager.active = SceneManager.pending = -1;
            Time.time = unscaledTime = 0f;
            Time.timeScale = 1f;
            QuitRequested = false;
        }

        /// <summary>
        /// Every game object in the scenes, active or not, parents before children.
        /// </summary>
        public static IEnumerable<GameObject> Live() => roots.ToList().SelectMany(Subtree);

        static IEnumerable<GameObject> Subtree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        static IEnumerable<Behaviour> Running(GameObject g)
        {
            if (!g.activeInHierarchy || !g.TakesCalls)
            {
                return Enumerable.Empty<Behaviour>();
            }

            return g.components.OfType<Behaviour>().Where(b => b.enabled).Concat(g.transform.children.ToList().SelectMany(c => Running(c.gameObject)));
        }

        internal static void Broadcast(GameObject g, string method)
        {
            foreach (var b in Running(g).ToList())
            {
                Call(b, method);
            }
        }

        static MethodInfo Method(Type type, string name, int count)
        {
            if (!methods.TryGetValue((type, name, count), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
                }

                methods[(type, name, count)] = method;
            }

            return method;
        }

        /// <summary>
        /// Calls a script's method by name, private ones too; an exception is printed and play goes on.
        /// </summary>
        internal static bool Call(Component target, string name, params object[] args)
        {
            var method = Method(target.GetType(), name, args.Length);

            if (method == null)
            {
                return false;
            }

            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException;
                Print($"{inner.GetType().Name}: {inner.Message} {inner.StackTrace?.Split('\n')[0].Trim()}");
            }

            return true;
        }

        /// <summary>
        /// SendMessage: a text value is read as the parameter's type (bool, int, float or string).
        /// </summary>
        internal static bool Send(GameObject g, string name, object value)
        {
            bool received = false;

            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                var method = Method(b.GetType(), name, value == null ? 0 : 1) ?? Method(b.GetType(), name, 0);

                if (method != null)
                {
                    var type = method.GetParameters().FirstOrDefault()?.ParameterType;
                    var args = type == null ? new object[0] : new[] { value is string s ? Convert.ChangeType(s, type, CultureInfo.InvariantCulture) : value };
                    received |= Call(b, name, args);
                }
            }

            return received;
        }

        /// <summary>
        /// The host's SendMessage to a named active object, such as OnApplicationFocus.
        /// </summary>
        public static bool Send(string objectName, string method, string value = null)
        {
            var target = GameObject.Find(objectName);
            return target != null && Send(target, method, value);
        }

        internal static void Schedule(MonoBehaviour target, string method, float time, float rate)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, rate = rate });
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            var copy = CopyTree((original as Component)?.gameObject ?? original as GameObject, map);

            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }

            copy.transform.SetParent(parent, false);

            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }

            loading = wasLoading;

            if (!loading)
            {
                Broadcast(copy, "OnEnable");
            }

            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;

            foreach (var component in source.components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }

            foreach (Transform child in source.transform)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }

            return copy;
        }

        /// <summary>
        /// Copies values, assets, arrays and events; references into the copied hierarchy point into the copy.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field that is neither readonly nor NonSerialized is copied, private
                    // ones included. Unity's Instantiate copies only serialized fields and leaves
                    // plain private ones at their defaults.
                    if (!field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly && Map(field.GetValue(from), map, out var value))
                    {
                        field.SetValue(to, value);
                    }
                }
            }
        }

        static bool Map(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value is Object o && map.TryGetValue(o, out var copy) ? copy : value;

            if (value is UnityEventBase wiring)
            {
                result = wiring.Copy(map);
                return true;
            }

            if (value is Array array)
            {
                var items = (Array)array.Clone();

                for (int i = 0; i < items.Length; i++)
                {
                    Map(array.GetValue(i), map, out var item);
                    items.SetValue(item, i);
                }

                result = items;
            }

            return value == null || value is string || value is Object || value is Array || value.GetType().IsValueType;
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed)
            {
                return;
            }

            Broadcast(g, "OnDisable");

            foreach (var b in Subtree(g).Where(o => o.TakesCalls).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
            {
                Call(b, "OnDestroy");
            }

            foreach (var o in Subtree(g).ToList())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }

            if (g.transform.parent == null)
            {
                roots.Remove(g);
            }
            else
            {
                g.transform.parent.children.Remove(g.transform);
            }
        }

        /// <summary>
        /// Runs one frame: Start, Update, Invoke, coroutines, physics, animation events, then
        /// destruction and the scene load asked for.
        /// </summary>
        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            unscaledTime += FrameTime;
            (keysDown, nextDown) = (nextDown, keysDown);
            (keysUp, nextUp) = (nextUp, keysUp);
            nextDown.Clear();
            nextUp.Clear();

            var behaviours = roots.ToList().SelectMany(Running).OfType<MonoBehaviour>().ToList();

            foreach (var b in behaviours.Where(b => !b.started && b.Runs))
            {
                b.started = true;
                Call(b, "Start");
            }

            foreach (var b in behaviours.Where(b => b.started && b.Runs))
            {
                Call(b, "Update");
            }

            invokes.RemoveAll(i => i.target.destroyed);

            for (var next = Due(); next != null; next = Due())
            {
                if (next.rate > 0f)
                {
                    next.due += next.rate;
                }
                else
                {
                    invokes.Remove(next);
                }

                Call(next.target, next.method);
            }

            foreach (var c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !c.Step())
                {
                    coroutines.Remove(c);
                }
            }

            // Physics steps once per frame with the scaled frame time, after Update, Invoke and
            // coroutines. Unity instead steps it on its fixed timestep before Update.
            Physics2D.Step();

            foreach (var e in clipEvents.Where(e => e.due <= unscaledTime).ToList())
            {
                clipEvents.Remove(e);

                if (!e.animator.destroyed && e.animator.gameObject.activeInHierarchy)
                {
                    Send(e.animator.gameObject, e.message, null);
                }
            }

            destroyQueue.ToList().ForEach(DestroyNow);
            destroyQueue.Clear();

            if (SceneManager.pending >= 0)
            {
                LoadScene();
            }
        }

        static Invocation Due() => invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).FirstOrDefault();

        /// <summary>
        /// Every object but the kept ones goes; the host's builder makes the new scene.
        /// </summary>
        static void LoadScene()
        {
            roots.Where(r => !r.keep).ToList().ForEach(DestroyNow);
            SceneManager.active = SceneManager.pending;
            SceneManager.pending = -1;

            var before = roots.ToList();
            loading = true;
            SceneManager.scenes[SceneManager.active].build();
            loading = false;
            roots.Except(before).ToList().ForEach(r => Broadcast(r, "OnEnable"));
        }

        /// <summary>
        /// Runs frames of 1/60 s for the given game time.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Frame();
            }
        }
    }

    class Invocation
    {
        public MonoBehaviour target;
        public string method;
        public float due;
        public float rate;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int active = -1;
        internal static int pending = -1;

        /// <summary>
        /// The host gives each scene's builder, in build index order.
        /// </summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static void LoadScene(string name) => pending = scenes.FindIndex(s => s.name == name);

        public static void LoadScene(int index) => pending = index;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}
