// Stand-in for Unity's player loop: MonoBehaviour and its messages found by reflection, Invoke and
// coroutines on scaled time, Time, Application, Debug, Screen, WWW and scene loading through
// builders the host registers. EngineHost is the stand-in's own control surface for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, 0); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int readyFrame;
        internal float resumeAt;
        internal bool endOfFrame, done;
        internal Coroutine waitingFor;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 seconds and read-only here, whereas Unity lets scripts set
        /// Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer, WindowsEditor }

    public static class Application
    {
        /// <summary>The folder that holds StreamingAssets (in a build, the APK's content).</summary>
        public static string dataPath { get; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>Where the game keeps its files; set by the host.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "persistent");
        /// <summary>
        /// These are always false and always Android here, whatever the machine, whereas Unity
        /// reports where the player actually runs, so code that branches on the platform always
        /// takes its Android path.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// This only sets QuitRequested and prints, and frames keep running afterwards, whereas
        /// Unity closes the player.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; EngineHost.Print("Application.Quit()"); }
        /// <summary>
        /// This prints the URL instead of opening it in a browser, as Unity does.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Print("Application.OpenURL(" + url + ")"); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1920 by 1080 here, whereas in Unity these give the current window
        /// or display size in pixels; Camera.ScreenPointToRay uses these values for its aspect
        /// ratio.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Print(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Warnings and errors are printed exactly like Log, with no severity, whereas Unity's
        /// console marks them as warnings and errors.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
    }

    /// <summary>Reads a file at once; a jar:file://dataPath!/assets/name URL reads StreamingAssets/name.</summary>
    public class WWW
    {
        public readonly byte[] bytes;
        public WWW(string url)
        {
            string path = url;
            int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
            if (url.StartsWith("jar:file://") && bang >= 0)
                path = Path.Combine(url.Substring(11, bang - 11), "StreamingAssets", url.Substring(bang + 9));
            else if (url.StartsWith("file://"))
                path = url.Substring(7);
            // A missing or unreadable file throws here, in the constructor, whereas Unity's WWW
            // loads in the background and reports the failure through its error property.
            bytes = File.ReadAllBytes(path);
        }
        /// <summary>
        /// This is always true because the read above finishes before the constructor returns,
        /// whereas Unity's isDone stays false until the download completes.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    /// <summary>
    /// The stand-in's own control surface for the host program and tests: scene builders, frames,
    /// input, and what the engine printed.
    /// </summary>
    public static partial class EngineHost
    {
        public const float FrameTime = 0.02f;
        internal static int buildingAssets, deferring;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int? pendingScene;
        internal static Scene activeScene;

        /// <summary>Where the engine's log goes; every line is also kept in Printed.</summary>
        public static TextWriter Out = Console.Out;
        public static readonly List<string> Printed = new List<string>();
        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, so does the stand-in.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Set once a script calls Application.Quit, which would close the app.</summary>
        public static bool QuitRequested { get; internal set; }

        class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }

        sealed class Scope : IDisposable
        {
            readonly Action end;
            public Scope(Action end) { this.end = end; }
            public void Dispose() { end(); }
        }

        internal static void Print(string line)
        {
            Printed.Add(line);
            Out.WriteLine(line);
        }

        /// <summary>Objects created inside this scope are assets (prefabs): no messages, not in the scene.</summary>
        public static IDisposable Assets()
        {
            buildingAssets++;
            return new Scope(() => buildingAssets--);
        }

        /// <summary>Builds objects as a scene would: Awake and OnEnable come once the build is done.</summary>
        internal static void Build(Action build)
        {
            deferring++;
            try { build(); }
            finally { EndDeferral(); }
        }

        public static void RegisterScene(int buildIndex, string name, Action build) { scenes[buildIndex] = (name, build); }
        internal static void RequestScene(int index)
        {
            if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene with build index " + index + " is not registered");
            pendingScene = index;
        }

        /// <summary>Forgets every object and timer and puts the clock back to zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) MarkDestroyed(go);
            objects.Clear(); deferred.Clear(); scripts.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear();
            pendingScene = null;
            activeScene = new Scene(-1, "");
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.Reset();
            SceneManager.Forget();
            Advertisements.Advertisement.isReadyForHost = true;
            Advertisements.Advertisement.resultForHost = Advertisements.ShowResult.Finished;
            Printed.Clear(); Errors.Clear(); QuitRequested = false;
        }

        /// <summary>Runs frames for the given seconds of scaled time (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame: Start, FixedUpdate, physics and contacts, Update, animation events, Invoke, coroutines, LateUpdate.</summary>
        public static void Step()
        {
            if (pendingScene.HasValue) LoadPendingScene();
            Time.frameCount++;
            // Every frame lasts exactly FrameTime before scaling, so deltaTime is 0.02 at
            // timeScale 1 and 0.01 at 0.5, whereas Unity measures the real time that has passed.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            if (Time.timeScale > 0)
            {
                // FixedUpdate and physics run exactly once per frame with that frame's scaled
                // deltaTime, whereas Unity runs them zero or more times per frame in steps of
                // fixedDeltaTime.
                Send("FixedUpdate");
                Rigidbody.Simulate(objects.ToList(), Time.deltaTime);
                Collider.Contacts();
            }
            RunStarts();
            Send("Update");
            Animator.Play(objects.ToList(), Time.deltaTime);
            RunInvokes();
            RunCoroutines(false);
            Send("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
        }

        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            objects.Add(go);
            if (deferring > 0) deferred.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
            scripts.Add(mb);
            if (deferring == 0 && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void EndDeferral()
        {
            if (--deferring > 0) return;
            List<GameObject> list = deferred.ToList();
            deferred.Clear();
            Awaken(list);
        }

        internal static void Awaken(List<GameObject> list)
        {
            if (deferring > 0) return;
            foreach (GameObject go in list)
                foreach (var mb in go.components.OfType<MonoBehaviour>()) Cloner.SerializerDefaults(mb);
            foreach (GameObject go in list)
                if (!go.isAsset && go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || deferring > 0) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (Transform t in Subtree(go.transform))
            {
                if (!t.gameObject.activeSelf) continue;
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now)
                    {
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else if (mb.awoken)
                    {
                        if (mb.enabled) Call(mb, "OnDisable");
                        coroutines.RemoveAll(c => c.owner == (object)mb);
                    }
                }
            }
        }

        static IEnumerable<Transform> Subtree(Transform t)
        {
            yield return t;
            foreach (Transform c in t.children.ToList())
                if (c.gameObject.activeSelf)
                    foreach (Transform d in Subtree(c)) yield return d;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            Call(mb, b.enabled ? "OnEnable" : "OnDisable");
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in scripts.ToList())
            {
                if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in scripts.ToList())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, message);
        }

        /// <summary>Calls a script's method by name, as Unity's messages do; exceptions are logged.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name, arg);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Print("Exception in " + mb.GetType().Name + "." + name + ": " + e.InnerException);
                return null;
            }
        }

        static MethodInfo Find(Type type, string name, object arg)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract));
                methods[(type, name)] = found = list.ToArray();
            }
            return found.FirstOrDefault(m => m.GetParameters().Length == 1 && arg != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                ?? found.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? found.FirstOrDefault(m => arg == null && !m.GetParameters()[0].ParameterType.IsValueType);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = mb, method = method, due = Time.time + delay, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.owner == (object)mb && i.method == method);
        }

        static void RunInvokes()
        {
            for (int guard = 0; guard < 10000; guard++)
            {
                Invocation next = invokes.Where(i => i.due <= Time.time + 1e-4f).OrderBy(i => i.due).FirstOrDefault();
                if (next == null) return;
                if (next.rate > 0) next.due += next.rate;
                else invokes.Remove(next);
                Call(next.owner, next.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Print("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
                    co.done = true;
                    return;
                }
                if (!more) { co.stack.Pop(); continue; }
                co.endOfFrame = false; co.resumeAt = 0; co.waitingFor = null; co.readyFrame = Time.frameCount + 1;
                switch (top.Current)
                {
                    case WaitForEndOfFrame _: co.endOfFrame = true; co.readyFrame = Time.frameCount; break;
                    case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; co.readyFrame = 0; break;
                    case Coroutine other: co.waitingFor = other; co.readyFrame = 0; break;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                }
                return;
            }
            co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); co.done = true; continue; }
                if (co.endOfFrame != endOfFrame || Time.frameCount < co.readyFrame) continue;
                if (co.resumeAt > 0 && Time.time + 1e-4f < co.resumeAt) continue;
                if (co.waitingFor != null && !co.waitingFor.done) continue;
                Advance(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add((obj, Time.time + delay)); }

        static void RunDestroys()
        {
            foreach (var item in destroyQueue.ToList())
            {
                if (item.at > Time.time + 1e-4f) continue;
                destroyQueue.Remove(item);
                DestroyNow(item.obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
                foreach (Transform t in Subtree(go.transform).ToList()) Disable(t.gameObject);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Disable(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.awoken)
                {
                    if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) { c.destroyed = true; Forget(c); }
            foreach (Transform child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
        }

        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            scripts.Remove(mb);
            invokes.RemoveAll(i => i.owner == (object)mb);
            coroutines.RemoveAll(co => co.owner == (object)mb);
        }

        static void LoadPendingScene()
        {
            int index = pendingScene.Value;
            pendingScene = null;
            foreach (GameObject go in objects.Where(g => g.transform.parentValue == null && !g.persistent).ToList()) DestroyNow(go);
            destroyQueue.RemoveAll(d => d.obj.destroyed);
            activeScene = new Scene(index, scenes[index].name);
            Build(scenes[index].build);
            SceneManager.RaiseLoaded(activeScene);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void Forget() { sceneLoaded = null; }

        /// <summary>Like Unity, the scene is swapped at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestScene(sceneBuildIndex); }
        /// <summary>
        /// The mode is ignored: Additive still destroys every non-persistent root object, and
        /// sceneLoaded handlers receive Single, whereas Unity keeps the open scenes on an additive
        /// load.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { EngineHost.RequestScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return EngineHost.activeScene; }

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(scene, LoadSceneMode.Single); }
                catch (Exception e) { EngineHost.Errors.Add(e); EngineHost.Print("Exception in sceneLoaded: " + e); }
            }
        }
    }
}
