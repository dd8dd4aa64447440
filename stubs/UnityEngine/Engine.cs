// Stand-in for the Unity engine: the frame loop that sends the scripts their messages, the scenes,
// and the screen, which prints one line, led by the game time, for each change a player would see
// or hear. Time, Input, Application and Debug as the scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part: the start registers the scenes by name, begins with one and runs the frames.
    /// </summary>
    public static class Engine
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> fresh = new List<MonoBehaviour>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static List<(GameObject target, float due)> doomed = new List<(GameObject, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static string level;
        internal static bool quit;
        internal static int frames;
        internal static float levelStart;

        /// <summary>
        /// Clears everything, kept objects included, sets the time to 0 and loads the scene.
        /// </summary>
        public static void Begin(string scene)
        {
            foreach (GameObject o in objects.ToList())
                Kill(o);
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            frames = 0;
            quit = false;
            Load(scene);
        }

        /// <summary>
        /// One frame of 1/60 s: Start of new behaviours, Update, coroutines, audio time, triggers,
        /// removal of destroyed objects, a pending scene load. False once Application.Quit is called.
        /// </summary>
        public static bool Frame()
        {
            List<MonoBehaviour> behaviours = Live().SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Running(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && Running(b)))
                Send(b, "Update");
            foreach (var r in routines.ToList())
            {
                bool going = false;
                if (r.owner)
                    going = Safely(() => r.routine.MoveNext());
                if (!going)
                    routines.Remove(r);
            }
            foreach (AudioSource source in Live().SelectMany(o => o.components).OfType<AudioSource>().Where(s => s.isPlaying))
                source.time += Time.deltaTime * source.pitch;
            Triggers();
            foreach (var d in doomed.Where(d => d.due <= Time.time).ToList())
            {
                doomed.Remove(d);
                Remove(d.target);
            }
            frames++;
            if (level != null)
                Load(level);
            return !quit;
        }

        static bool Running(MonoBehaviour b)
        {
            return b && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static List<GameObject> Live()
        {
            return objects.Where(o => o.activeInHierarchy).ToList();
        }

        /// <summary>
        /// Every object not kept by DontDestroyOnLoad goes; the new scene's behaviours get Awake in
        /// the order they were added.
        /// </summary>
        static void Load(string scene)
        {
            level = null;
            foreach (GameObject o in objects.ToList())
            {
                Transform root = o.transform;
                while (root.parent != null)
                    root = root.parent;
                if (!root.gameObject.kept)
                    Kill(o);
            }
            levelStart = Time.time;
            Print("scene " + scene + " loaded");
            scenes[scene]();
            List<MonoBehaviour> built = fresh.Where(b => objects.Contains(b.gameObject)).ToList();
            fresh.Clear();
            foreach (MonoBehaviour b in built)
                Send(b, "Awake");
        }

        /// <summary>
        /// Circles that begin to overlap tell the behaviours of both objects OnTriggerEnter2D with
        /// the other's collider; circles that part, OnTriggerExit2D.
        /// </summary>
        static void Triggers()
        {
            List<Collider2D> colliders = Live().SelectMany(o => o.components).OfType<Collider2D>().ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    float reach = colliders[i].radius + colliders[j].radius;
                    if ((colliders[i].transform.position - colliders[j].transform.position).sqrMagnitude < reach * reach)
                        now.Add((colliders[i], colliders[j]));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
                Touch(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList())
                Touch(pair, "OnTriggerExit2D");
            touching = now;
        }

        static void Touch((Collider2D a, Collider2D b) pair, string message)
        {
            foreach (MonoBehaviour b in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(b, message, pair.b);
            foreach (MonoBehaviour b in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(b, message, pair.a);
        }

        /// <summary>
        /// Messages are found by name, private ones included.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && behaviour)
                Safely(() => method.Invoke(behaviour, args));
        }

        /// <summary>
        /// An exception in a script is printed and the frame goes on, as the engine does.
        /// </summary>
        static bool Safely(Func<object> call)
        {
            try
            {
                return call() as bool? ?? true;
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Print(cause.GetType().Name + ": " + cause.Message);
                return false;
            }
        }

        /// <summary>
        /// The object's behaviours get OnDestroy, then it and its children compare equal to null.
        /// </summary>
        static void Kill(GameObject o)
        {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                Send(b, "OnDestroy");
            o.destroyed = true;
            foreach (Component c in o.components)
                c.destroyed = true;
            foreach (Transform child in o.transform.children)
                Kill(child.gameObject);
            objects.Remove(o);
        }

        internal static void Remove(GameObject o)
        {
            if (!o)
                return;
            Print(o.name + " removed");
            Kill(o);
        }

        internal static void Show(GameObject o, string change)
        {
            if (o)
                Print(o.name + change);
        }

        internal static string NewText(GameObject o, string shown, string text)
        {
            if (text != shown)
                Show(o, ": " + text);
            return text;
        }

        internal static void Print(string line)
        {
            Console.WriteLine(Time.time.ToString("0.000", CultureInfo.InvariantCulture) + " " + line.Replace("\n", "\\n"));
        }

        /// <summary>
        /// A prefab: an object kept out of the scene, copied into it by Instantiate.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 1f / 60f; }
        }

        public static float time
        {
            get { return Engine.frames / 60f; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - Engine.levelStart; }
        }
    }

    public static class Input
    {
        static HashSet<string> down = new HashSet<string>();
        static HashSet<string> before = new HashSet<string>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// The host's part: the buttons held down in the coming frame.
        /// </summary>
        public static void SetButtons(IEnumerable<string> buttons)
        {
            before = down;
            down = new HashSet<string>(buttons);
        }

        public static bool GetButton(string buttonName)
        {
            return down.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(buttonName) && !before.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            Engine.level = name;
        }

        public static void Quit()
        {
            Engine.Print("quit");
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message.ToString());
        }
    }
}
