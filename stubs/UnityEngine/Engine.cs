// The stand-in's own player loop (not a Unity API): it does the engine's part of running the
// scripts, one frame at a time in game time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames over the scene: Start where due, Update, due Invokes, coroutines, collisions, then
    /// advances the clock by Time.deltaTime. Also sends messages to every script and resets for tests.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<(Rigidbody, BoxCollider)> touching = new HashSet<(Rigidbody, BoxCollider)>();

        // Game time in seconds and the number of frames run.
        internal static double time { get; private set; }
        internal static int frame { get; private set; }

        class Routine
        {
            public IEnumerator steps;
            public int frame;
            public double due;
        }

        public static void Frame()
        {
            List<MonoBehaviour> live = Components<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in live) Call(behaviour, "Update");

            foreach (var invoke in invokes.Where(i => i.due <= time).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.behaviour, invoke.method);
            }

            foreach (Routine routine in routines.Where(r => r.frame <= frame && r.due <= time).ToList()) Step(routine);

            foreach (Rigidbody body in Components<Rigidbody>())
                foreach (BoxCollider box in Components<BoxCollider>().Where(c => c.gameObject != body.gameObject))
                {
                    if (!box.Contains(body.transform.position)) touching.Remove((body, box));
                    else if (touching.Add((body, box)))
                        foreach (MonoBehaviour behaviour in Scripts(body.gameObject).Concat(Scripts(box.gameObject)).ToList())
                            Call(behaviour, "OnCollisionEnter");
                }

            Input.EndFrame();
            time += Time.deltaTime;
            frame++;
        }

        /// <summary>
        /// Runs frames until this much game time has passed.
        /// </summary>
        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end) Frame();
        }

        /// <summary>
        /// Sends a message, such as OnApplicationPause(bool) or OnApplicationQuit, to every script.
        /// </summary>
        public static void Send(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in objects.SelectMany(Scripts).ToList()) Call(behaviour, message, args);
        }

        /// <summary>
        /// Empties the scene, the clock, the input and the prefs.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            touching.Clear();
            time = 0;
            frame = 0;
            Camera.main = null;
            Input.mousePosition = Vector3.zero;
            Input.mouseHeld = false;
            Input.EndFrame();
            PlayerPrefs.DeleteAll();
        }

        internal static void StartCoroutine(IEnumerator steps)
        {
            Routine routine = new Routine { steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        // Runs to the next yield; WaitForSeconds waits game time, anything else the next frame.
        static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame + 1;
            routine.due = routine.steps.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        internal static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null && info.GetParameters().Length == args.Length) info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static IEnumerable<T> Components<T>() where T : Component
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>());
        }

        static IEnumerable<MonoBehaviour> Scripts(GameObject gameObject) => gameObject.components.OfType<MonoBehaviour>();
    }
}
