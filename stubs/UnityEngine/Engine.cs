// Stand-in for the Unity engine: time, input, logging, settings, scenes, a plain physics step, and
// Engine, the host side that makes scenes and runs frames for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, scripts are woken in the next frame rather than when created, deltaTime is
    /// fixed and can be set, and physics does no more than drop free bodies onto solid colliders
    /// and send enter and trigger-stay messages.
    /// </summary>
    public static class Time
    {
        internal static double now, levelStart;

        /// <summary>Fixed; the host may set another.</summary>
        public static float deltaTime { get; set; } = 0.05f;
        public static float time => (float)now;
        public static float timeSinceLevelLoad => (float)(now - levelStart);
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();

        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => held.Contains(name) && !before.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());

        /// <summary>Unity's default axes: -1, 0 or 1 from the arrow keys and a/d, w/s.</summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? Axis("right", "d") - Axis("left", "a")
            : Axis("up", "w") - Axis("down", "s");

        /// <summary>
        /// Unlike Unity's keyboard axes, which ramp toward their target, the value jumps straight
        /// to the target, and holding both keys gives 0.
        /// </summary>
        static float Axis(string arrow, string letter) => GetKey(arrow) || GetKey(letter) ? 1 : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        /// <summary>
        /// Warnings and errors print exactly like Log, with no level, unlike Unity's console.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>True while frames run.</summary>
        public static bool isPlaying { get; internal set; }
        /// <summary>Set by Quit, for the host to read.</summary>
        public static bool hasQuit { get; internal set; }

        public static void Quit()
        {
            Console.WriteLine("quit");
            hasQuit = true;
        }
    }

    /// <summary>Records what is drawn, for the host to read: for a line b is its end, for a cube
    /// its size, for a sphere its radius on each axis.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static readonly List<(string shape, Color color, Vector3 a, Vector3 b)> drawn = new List<(string, Color, Vector3, Vector3)>();

        public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add(("line", color, from, to));
        public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add(("sphere", color, center, Vector3.one * radius));
        public static void DrawWireCube(Vector3 center, Vector3 size) => drawn.Add(("cube", color, center, size));
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key) => floats.TryGetValue(key, out var value) ? value : 0;

        public static void SetFloat(string key, float value)
        {
            floats[key] = value;
        }
    }

    /// <summary>The host side: scene builders, an empty world, and frames.</summary>
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int activeScene;
        internal static int? sceneToLoad;

        /// <summary>Registers what builds the scene of a build index.</summary>
        public static void RegisterScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>An empty world at time 0, with no scenes, keys, quit or gizmos.</summary>
        public static void Reset()
        {
            Clear();
            scenes.Clear();
            sceneToLoad = null;
            activeScene = 0;
            Time.now = Time.levelStart = 0;
            Time.deltaTime = 0.05f;
            Input.held.Clear();
            Input.before.Clear();
            Application.isPlaying = Application.hasQuit = false;
            Gizmos.drawn.Clear();
        }

        static void Clear()
        {
            foreach (var o in objects)
            {
                Mark(o);
            }
            objects.Clear();
            behaviours.Clear();
            doomed.Clear();
            routines.Clear();
            contacts.Clear();
        }

        /// <summary>Gravity and motion for free bodies, resting on solid colliders, then the
        /// contact messages of overlapping colliders where one has a rigidbody.</summary>
        static void Physics()
        {
            var active = objects.Where(o => o.activeInHierarchy).ToList();
            var colliders = active.SelectMany(o => o.components.OfType<Collider>())
                .Select(c => new { collider = c, body = c.attachedRigidbody }).ToList();
            var solids = colliders.Where(c => c.body == null && !c.collider.isTrigger).Select(c => c.collider).ToList();
            foreach (var body in active.SelectMany(o => o.components.OfType<Rigidbody>()))
            {
                if (body.connected != null)
                {
                    continue;
                }
                body.velocity += Vector3.up * (-9.81f * Time.deltaTime);
                body.transform.position += body.velocity * Time.deltaTime;
                var own = body.GetComponent<Collider>();
                if (own == null || body.velocity.y > 0)
                {
                    continue;
                }
                foreach (var solid in solids.Where(s => Overlap(own.transform.position, own.size, s.transform.position, s.size)))
                {
                    var p = body.transform.position;
                    body.transform.position = new Vector3(p.x, solid.transform.position.y + (solid.size.y + own.size.y) / 2, p.z);
                    body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                }
            }
            var touching = new HashSet<(Collider, Collider)>();
            var placed = colliders.Select(c => new { c.collider, c.body, at = c.collider.transform.position }).ToList();
            var moving = placed.Where(c => c.body != null).ToList();
            for (int i = 0; i < moving.Count; i++)
            {
                foreach (var other in placed)
                {
                    Collider a = moving[i].collider, b = other.collider;
                    if ((other.body != null && moving.IndexOf(other) < i) || a.gameObject == b.gameObject || !Overlap(moving[i].at, a.size, other.at, b.size))
                    {
                        continue;
                    }
                    var pair = (a, b);
                    touching.Add(pair);
                    bool trigger = a.isTrigger || b.isTrigger, again = contacts.Contains(pair);
                    // There are no OnCollisionStay, OnCollisionExit or OnTriggerExit messages
                    // here, and a sideways overlap never pushes bodies apart, unlike Unity.
                    if (trigger || !again)
                    {
                        string message = !trigger ? "OnCollisionEnter" : again ? "OnTriggerStay" : "OnTriggerEnter";
                        a.gameObject.SendMessage(message, trigger ? (object)b : new Collision(b.gameObject));
                        b.gameObject.SendMessage(message, trigger ? (object)a : new Collision(a.gameObject));
                    }
                }
            }
            contacts = touching;
        }

        static bool Overlap(Vector3 a, Vector3 aSize, Vector3 b, Vector3 bSize)
        {
            Vector3 d = a - b, s = (aSize + bSize) / 2;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
        }

        /// <summary>Runs one frame with the given keys held, by Unity's key names.</summary>
        public static void Frame(params string[] keys)
        {
            Application.isPlaying = true;
            Input.before = Input.held;
            Input.held = new HashSet<string>(keys);
            Physics();
            // Runs after physics, so a script added by a builder or by Instantiate gets Awake one
            // frame later; Unity calls Awake as soon as the script is created.
            Each(b => !b.awoken, b => { b.awoken = true; Call(b, "Awake"); });
            Each(b => !b.started, b => { b.started = true; Call(b, "Start"); });
            Each(b => true, b => Call(b, "Update"));
            foreach (var routine in routines.ToList())
            {
                if (routine.due <= Time.now + 1e-6 && routines.Contains(routine))
                {
                    Advance(routine);
                }
            }
            Each(b => true, b => Call(b, "LateUpdate"));
            doomed.ForEach(Mark);
            doomed.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
            Time.now += Time.deltaTime;
            if (sceneToLoad.HasValue)
            {
                Clear();
                activeScene = sceneToLoad.Value;
                sceneToLoad = null;
                Time.levelStart = Time.now;
                scenes[activeScene]();
            }
        }

        static void Each(Func<MonoBehaviour, bool> due, Action<MonoBehaviour> act)
        {
            foreach (var b in behaviours.ToList())
            {
                if (b && b.gameObject.activeInHierarchy && due(b))
                {
                    act(b);
                }
            }
        }

        static void Mark(GameObject o)
        {
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            o.transform.children.ForEach(c => Mark(c.gameObject));
        }

        /// <summary>Calls a script's own method by name; what it throws is printed, as Unity's
        /// console does.</summary>
        internal static void Call(MonoBehaviour behaviour, string name, object arg = null)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
        }

        /// <summary>Runs a coroutine to its next yield; a WaitForSeconds sets when it is due, any
        /// other yield makes it due next frame.</summary>
        static void Advance(Routine routine)
        {
            try
            {
                if (routine.body.MoveNext())
                {
                    var wait = routine.body.Current as WaitForSeconds;
                    routine.due = Time.now + (wait != null ? wait.seconds : 1e-5);
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            routines.Remove(routine);
        }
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
        /// <summary>Loads at the end of the frame: every object goes and the scene's builder
        /// runs.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
