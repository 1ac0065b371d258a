// Stand-in for Unity's player loop, Time and coroutines. The host or a test advances one frame with
// EngineLoop.Frame(seconds): Start once, then Update, on every enabled behaviour active in the hierarchy;
// then coroutines resume and delayed destroys fall due. Reset drops the whole world for a fresh start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int frame;
        internal static double clock;

        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            MonoBehaviour[] now = behaviours.ToArray();
            foreach (MonoBehaviour b in now)
            {
                if (running(b) && !b.started)
                {
                    b.started = true;
                    message(b, "Start");
                }
            }
            foreach (MonoBehaviour b in now)
            {
                if (running(b))
                {
                    message(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (coroutines.Contains(c) && c.ready())
                {
                    c.resume();
                }
            }
            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (d.Value <= clock + 1e-6)
                {
                    destroys.Remove(d);
                    d.Key.destroyNow();
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyNow();
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            clock = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
        }

        static bool running(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void destroyAfter(Object obj, float t)
        {
            if (obj != null)
            {
                destroys.Add(new KeyValuePair<Object, double>(obj, clock + t));
            }
        }

        // Unity finds its messages by name, private ones too.
        internal static void message(MonoBehaviour b, string name, params object[] args)
        {
            string key = b.GetType().FullName + "." + name + "/" + args.Length;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (m != null && m.GetParameters().Length != args.Length)
                    {
                        m = null;
                    }
                }
                methods[key] = m;
            }
            try
            {
                m?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message ends the frame and reaches the caller, whereas Unity
                // logs it and goes on with the other behaviours.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate
    {
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        readonly IEnumerator routine;
        int yieldFrame;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // null waits a frame, WaitForSeconds scaled time, WaitForFixedUpdate a frame with time running.
        internal bool ready()
        {
            if (yieldFrame == EngineLoop.frame)
            {
                return false;
            }
            if (routine.Current is WaitForSeconds)
            {
                return EngineLoop.clock + 1e-6 >= resumeAt;
            }
            // Unity resumes WaitForFixedUpdate after FixedUpdate, which does not run while
            // timeScale is 0; with no physics step, this only waits for time to run.
            if (routine.Current is WaitForFixedUpdate)
            {
                return Time.timeScale > 0;
            }
            return true;
        }

        internal void resume()
        {
            if (!routine.MoveNext())
            {
                EngineLoop.coroutines.Remove(this);
                return;
            }
            yieldFrame = EngineLoop.frame;
            if (routine.Current is WaitForSeconds w)
            {
                resumeAt = EngineLoop.clock + w.seconds;
            }
        }
    }
}
