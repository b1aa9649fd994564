// Stand-in for the Unity engine's player loop: loads a scene that the host built in code, sends
// the messages (Awake, OnEnable, Start, Update, OnDisable, OnApplicationPause) and runs frames of
// Time.deltaTime with coroutines and Invoke. Not part of Unity's API; the host and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loaded;
        internal static int building;
        private static int tick;

        /// <summary>Raised by Reset, so that stand-ins with static state start over with the next
        /// scene.</summary>
        public static event Action Resetting;

        public static int frameCount { get; private set; }

        /// <summary>Exceptions thrown by scripts: logged and kept, and the loop goes on, as in
        /// Unity.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        private sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string name;
            public float next;
            public float rate;
        }

        /// <summary>Destroys the scene and every pending call, so that a new scene can be built.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingStarts.Clear();
            updaters.Clear();
            errors.Clear();
            loaded = false;
            Time.time = 0f;
            frameCount = 0;
            Input.touching = false;
            PlayerPrefs.Reload();
            Resetting?.Invoke();
        }

        /// <summary>Starts the scene as Unity loads one: Awake and OnEnable for every active
        /// object, in the order the objects were made; Start comes with the first frame.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) Activate(go);
            }
        }

        /// <summary>Runs one frame of 1 / Application.targetFrameRate seconds.</summary>
        public static void Step()
        {
            // Every frame lasts exactly 1 / targetFrameRate seconds, or 1/30 when that is 0 or
            // below, whereas Unity measures deltaTime from the real clock.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            Time.time += Time.deltaTime;
            frameCount++;
            foreach (MonoBehaviour mb in pendingStarts.ToArray())
            {
                pendingStarts.Remove(mb);
                if (Alive(mb) && !mb.started)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
                }
            }
            foreach (MonoBehaviour mb in updaters.ToArray())
            {
                if (Alive(mb)) Call(mb, "Update");
            }
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (!invokes.Contains(call) || call.next > Time.time + 1e-4f) continue;
                if (call.rate < 0f) invokes.Remove(call); else call.next += call.rate;
                if (!call.owner.destroyed) Call(call.owner, call.name);
            }
            tick++;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.waitingFor is WaitForEndOfFrame || c.yieldFrame >= frameCount) continue;
                if (c.waitingFor is WaitForSeconds && Time.time + 1e-4f < c.resumeAt) continue;
                Resume(c);
            }
            tick++;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.waitingFor is WaitForEndOfFrame && c.yieldTick < tick) Resume(c);
            }
            Input.touching = false;
        }

        /// <summary>Runs frames until the given game seconds have passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 1e-4f;
            while (Time.time < end) Step();
        }

        /// <summary>Sends OnApplicationPause to every active script.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>(false)) Call(mb, "OnApplicationPause", paused);
        }

        /// <summary>What quitting the player does: PlayerPrefs are written.</summary>
        public static void Quit()
        {
            // Only PlayerPrefs are saved here; Unity also sends OnApplicationQuit to scripts, but
            // this sends no message at all.
            PlayerPrefs.Save();
        }

        private static bool Alive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!loaded || building > 0 || go.activeInHierarchy == wasActive) return;
            if (wasActive) Deactivate(go); else Activate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (!loaded || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                if (mb.enabled && !mb.destroyed && go.activeInHierarchy) Enable(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                coroutines.RemoveAll(c => c.owner == mb);
                if (mb.awoken && mb.enabled) Disable(mb);
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            Call(mb, "OnEnable");
            if (!mb.started && !pendingStarts.Contains(mb)) pendingStarts.Add(mb);
            if (Find(mb.GetType(), "Update") != null && !updaters.Contains(mb)) updaters.Add(mb);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            Call(mb, "OnDisable");
            updaters.Remove(mb);
        }

        /// <summary>
        /// No OnDestroy message is sent to the destroyed scripts, whereas Unity calls OnDestroy on
        /// each of them.
        /// </summary>
        internal static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                coroutines.RemoveAll(co => co.owner == c);
                invokes.RemoveAll(i => i.owner == c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a script's method by name, private ones too, as Unity's messages do.</summary>
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = Find(mb.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        public static void LogException(Exception e)
        {
            errors.Add(e);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        private static void Resume(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.waitingFor = c.routine.Current;
            c.yieldFrame = frameCount;
            c.yieldTick = tick;
            if (c.waitingFor is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && c.methodName == name).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            invokes.Add(new InvokeCall { owner = owner, name = name, next = Time.time + Math.Max(time, 1e-3f), rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.owner == owner && i.name == name);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Any(i => i.owner == owner && i.name == name);
        }
    }
}
