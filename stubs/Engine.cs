// Stand-in for the Unity engine, not the engine itself: the frame loop, the engine's messages,
// coroutines and scene loading, with Time, Debug, Application, Random and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's entry, which the engine itself keeps out of sight: it registers the scenes, makes
    /// prefabs, runs the frames and empties the world.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> world = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static string activeScene = "";
        internal static string pendingScene;
        private static bool building;
        private static int frameCount;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float wakeAt;
        }

        /// <summary>
        /// False once Application.Quit has been called.
        /// </summary>
        public static bool running { get; internal set; } = true;

        /// <summary>
        /// The build runs when SceneManager.LoadScene(name) is carried out; its objects come alive once
        /// it has returned, as after the engine reads a scene file.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Keeps the object out of the running scene: it never runs and serves Instantiate only.
        /// </summary>
        public static GameObject MakePrefab(GameObject g)
        {
            g.prefab = true;
            return g;
        }

        /// <summary>
        /// One frame: time moves on by the fixed step; Start, FixedUpdate, Update, the coroutines; then
        /// the destroyed objects go and a pending scene loads.
        /// </summary>
        public static void RunFrame()
        {
            frameCount++;
            Time.time = (float)Math.Round(frameCount * (double)Time.fixedDeltaTime, 6);
            foreach (MonoBehaviour b in Running())
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Running().Where(b => b.started))
            {
                if (Alive(b))
                    Send(b, "FixedUpdate");
            }
            foreach (MonoBehaviour b in Running().Where(b => b.started))
            {
                if (Alive(b))
                    Send(b, "Update");
            }
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.destroyed || !Alive(r.owner.gameObject))
                    routines.Remove(r);
                else if (frameCount > r.frame && Time.time >= r.wakeAt)
                    Step(r);
            }
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene != null)
                LoadScene();
        }

        /// <summary>
        /// Runs frames for the given seconds of game time, or until the game quits.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0 && running; i--)
                RunFrame();
        }

        /// <summary>
        /// Destroys every object and forgets the scenes, the time, the gamepads and the quit.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in world.Where(g => g.transform.parent == null).ToList())
                DestroyNow(g);
            world.Clear();
            doomed.Clear();
            routines.Clear();
            scenes.Clear();
            pendingScene = null;
            activeScene = "";
            frameCount = 0;
            Time.time = 0f;
            running = true;
            Random.generator = new System.Random(0);
            Physics.ignored.Clear();
            InputSystem.Gamepad.plugged.Clear();
        }

        internal static bool Alive(GameObject g)
        {
            return !g.destroyed && !g.isPrefab && g.activeInHierarchy;
        }

        private static bool Alive(MonoBehaviour b)
        {
            return b.awake && b.enabled && !b.destroyed && Alive(b.gameObject);
        }

        private static List<MonoBehaviour> Running()
        {
            return world.Where(Alive).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(Alive).ToList();
        }

        /// <summary>
        /// Calls the message on the script if it has a method of that name, public or private; an
        /// IEnumerator that it returns runs as a coroutine.
        /// </summary>
        internal static void Send(MonoBehaviour b, string message, object argument = null)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
                messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return;
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
            if (method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arguments, null) is IEnumerator routine)
                StartCoroutine(b, routine);
        }

        /// <summary>
        /// Awake, then OnEnable, for each part of a running object that has not woken yet; with
        /// enable, OnEnable for the parts that were awake already too.
        /// </summary>
        internal static void Awaken(GameObject g, bool enable = false)
        {
            if (building || !Alive(g))
                return;
            foreach (Component c in g.components.ToList())
            {
                bool first = !c.awake;
                if (!first && !enable)
                    continue;
                c.awake = true;
                if (first && c is AudioSource source && source.playOnAwake)
                    source.Play();
                if (c is MonoBehaviour b)
                {
                    if (first)
                        Send(b, "Awake");
                    if (b.enabled)
                        Send(b, "OnEnable");
                }
            }
        }

        internal static void Disable(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(Alive).ToList())
                Send(b, "OnDisable");
        }

        /// <summary>
        /// Runs the coroutine up to its first yield; it goes on in later frames.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        private static void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frameCount;
            r.wakeAt = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is Component c)
            {
                if (c is MonoBehaviour b && Alive(b))
                    Send(b, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var root = (GameObject)o;
            foreach (GameObject g in root.Subtree().ToList())
            {
                if (Alive(g))
                    Disable(g);
                g.destroyed = true;
                g.components.ForEach(part => part.destroyed = true);
                world.Remove(g);
            }
            root.transform.Attach(null);
        }

        /// <summary>
        /// Every object not kept goes, and the pending scene is built.
        /// </summary>
        private static void LoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject g in world.Where(g => g.transform.parent == null && !g.kept).ToList())
                DestroyNow(g);
            activeScene = name;
            int first = world.Count;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject g in world.Skip(first).ToList())
                Awaken(g);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Ends the frame loop.
        /// </summary>
        public static void Quit()
        {
            Engine.running = false;
        }
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random(0);

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scene registered under that name loads at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
