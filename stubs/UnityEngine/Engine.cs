// Stand-in for the Unity player loop (host side of the UnityEngine stand-in): scenes and prefabs made
// by registered builders, the frame loop with simulated time, coroutines, deferred destruction, and a
// one-thread TaskScheduler so that task continuations run on the loop's thread between frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances simulated time by exactly this step, unlike Unity, where the time
        /// between frames follows the real clock.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static int building;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly LoopScheduler scheduler = new LoopScheduler();
        static string pendingScene;
        static AsyncOperation pendingOperation;

        internal static float time;
        internal static int frame;
        internal static string activeScene = "";
        internal static bool online = Environment.GetEnvironmentVariable("GAME_OFFLINE") != "1";
        internal static KeyCode keyUp = KeyCode.None;

        public static bool Online { get { return online; } set { online = value; } }
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Roots { get { return roots.ToList(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

        /// <summary>Clears every object and all engine state, then loads the first scene.</summary>
        public static void Boot(string firstScene)
        {
            foreach (GameObject go in roots.ToList()) Kill(go);
            roots.Clear(); templates.Clear(); coroutines.Clear(); doomed.Clear(); posted.Clear();
            time = 0; frame = 0; activeScene = ""; pendingScene = null; pendingOperation = null;
            keyUp = KeyCode.None; QuitRequested = false;
            online = Environment.GetEnvironmentVariable("GAME_OFFLINE") != "1";
            PlayerPrefs.Reload();
            Random.Reseed();
            OnLoop(() => LoadNow(firstScene));
        }

        public static void PressKeyUp(KeyCode key) { keyUp = key; }

        /// <summary>Runs frames for the given simulated time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            float end = time + seconds;
            do Frame(); while (time < end - 1e-4f && !QuitRequested);
        }

        /// <summary>Runs an action on the loop's thread, as a frame would, with its continuations.</summary>
        public static void OnLoop(Action action)
        {
            Task task = Task.Factory.StartNew(() => Guard(action), CancellationToken.None, TaskCreationOptions.None, scheduler);
            scheduler.Pump();
        }

        public static void Frame()
        {
            OnLoop(Step);
            if (pendingScene != null) OnLoop(() => { string s = pendingScene; pendingScene = null; LoadNow(s); });
        }

        static void Step()
        {
            time += FrameTime;
            frame++;
            while (true)
            {
                Action a;
                lock (posted) { if (posted.Count == 0) break; a = posted.Dequeue(); }
                Guard(a);
            }
            foreach (MonoBehaviour mb in Live())
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in Live())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && !co.endOfFrame && co.Ready()) Resume(co);
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && co.endOfFrame) { co.endOfFrame = false; Resume(co); }
            coroutines.RemoveAll(c => c.done);
            keyUp = KeyCode.None;
            foreach (Object o in doomed.ToList()) Kill(o);
            doomed.Clear();
        }

        /// <summary>Queues an action for the start of the next frame (a message from a plug-in).</summary>
        public static void Post(Action action) { lock (posted) posted.Enqueue(action); }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            return All().Where(g => g.activeInHierarchy);
        }

        internal static IEnumerable<GameObject> All()
        {
            Stack<GameObject> stack = new Stack<GameObject>(Enumerable.Reverse(roots.ToList()));
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                yield return g;
                for (int i = g.transform.children.Count - 1; i >= 0; i--) stack.Push(g.transform.children[i].gameObject);
            }
        }

        static List<MonoBehaviour> Live()
        {
            return ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => !m.destroyed).ToList();
        }

        // ---- scenes and prefabs ----

        internal static void LoadScene(string name, AsyncOperation op = null)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it has no builder"); return; }
            pendingScene = name;
            pendingOperation = op;
        }

        static void LoadNow(string name)
        {
            foreach (GameObject go in roots.ToList()) if (!go.persistent) Kill(go);
            activeScene = name;
            List<GameObject> made = Build(scenes[name]);
            foreach (GameObject go in made) Activate(go);
            if (pendingOperation != null) pendingOperation.isDone = true;
            pendingOperation = null;
        }

        /// <summary>Runs a builder with lifecycle calls held back, then returns the roots it made.</summary>
        static List<GameObject> Build(Action build)
        {
            int before = roots.Count;
            building++;
            try { build(); } finally { building--; }
            List<GameObject> made = All().Where(g => g.template).ToList();
            foreach (GameObject g in made) g.template = false;
            return roots.Skip(before).Where(made.Contains).ToList();
        }

        internal static GameObject Template(string path)
        {
            GameObject t;
            if (templates.TryGetValue(path, out t)) return t;
            Func<GameObject> build;
            if (!prefabs.TryGetValue(path, out build)) return null;
            building++;
            try { t = build(); } finally { building--; }
            roots.Remove(t);
            t.builder = build;
            return templates[path] = t;
        }

        internal static GameObject Clone(GameObject original)
        {
            // Only prefabs got through a registered builder can be copied, unlike Unity, which can
            // instantiate any object; an object made by a scene builder has no builder, so copying
            // it throws.
            if (original.builder == null) throw new NotSupportedException("Instantiate needs a prefab made by a registered builder: " + original.name);
            GameObject copy = null;
            List<GameObject> made = Build(() => copy = original.builder());
            copy.builder = original.builder;
            foreach (GameObject g in made) Activate(g);
            return copy;
        }

        // ---- lifecycle ----

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy && !mb.destroyed) Awaken(mb);
            foreach (Transform child in go.transform)
                if (go.activeInHierarchy && child.gameObject.activeSelf) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(mb);
                if (mb.awoken && mb.enabled && !mb.destroyed) Call(mb, "OnDisable");
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void DestroyLater(Object obj) { if (!doomed.Contains(obj)) doomed.Add(obj); }

        /// <summary>
        /// OnDisable is the last call a destroyed behaviour gets here; OnDestroy is never called,
        /// unlike Unity, which calls it on destroyed behaviours that had been awoken.
        /// </summary>
        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                KillTree(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                return;
            }
            Component c = (Component)obj;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb);
                if (mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        static void KillTree(GameObject go)
        {
            foreach (Transform child in go.transform) KillTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        /// <summary>Calls OnApplicationQuit on every live behaviour and ends the run.</summary>
        internal static void Quit()
        {
            // Only OnApplicationQuit is called and no object is torn down, unlike Unity, which
            // goes on to disable and destroy the objects as the player closes.
            foreach (MonoBehaviour mb in Live()) Call(mb, "OnApplicationQuit");
            QuitRequested = true;
        }

        /// <summary>Calls the named method, most-derived declaration first; false when there is none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name, arg);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static MethodInfo Find(Type type, string name, object arg)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        static void Resume(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.Wait(y);
                return;
            }
        }

        sealed class LoopScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return false; }
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToList(); }
            public override int MaximumConcurrencyLevel { get { return 1; } }

            public void Pump()
            {
                while (true)
                {
                    Task t;
                    lock (queue) { if (queue.Count == 0) return; t = queue.Dequeue(); }
                    TryExecuteTask(t);
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        float resumeAt;
        int resumeFrame;

        /// <summary>
        /// Anything yielded other than WaitForSeconds and WaitForEndOfFrame, such as null, an
        /// AsyncOperation or another Coroutine, waits exactly one frame. Unity instead holds the
        /// caller until that operation or coroutine has finished. A yielded IEnumerator never
        /// reaches here, because Resume runs it as a nested routine.
        /// </summary>
        internal void Wait(object y)
        {
            resumeFrame = Engine.frame + 1;
            WaitForSeconds w = y as WaitForSeconds;
            resumeAt = w != null ? Engine.time + w.seconds : 0;
            endOfFrame = y is WaitForEndOfFrame;
        }

        internal bool Ready()
        {
            return Engine.frame >= resumeFrame && Engine.time >= resumeAt - 1e-4f;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
