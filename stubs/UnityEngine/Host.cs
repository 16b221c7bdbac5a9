// Stand-in for the Unity player's frame loop. Host is the small host API (not Unity's) that the
// start program and the tests use in the player's place: it runs the [RuntimeInitializeOnLoadMethod]
// methods, loads a scene, and steps frames. A frame walks UnityEngine.LowLevel.PlayerLoop, so the
// runners that UniTask's PlayerLoopHelper inserts run in it as in Unity, beside the engine's own
// steps: Start/Update/LateUpdate, coroutines, a main-thread SynchronizationContext, audio time and
// deferred Destroy. Exceptions from the game's code are logged, not thrown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.LowLevel;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The folder that Addressables and Resources read TextAssets from.</summary>
        public static string ContentFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>The folder of this machine that Application.persistentDataPath points at.</summary>
        public static string PersistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Whispered");

        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }

        internal static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>What a prefab holds: the builder runs for each instance, its objects wake after it.</summary>
        public static void RegisterPrefab(string address, Func<GameObject> build) { Prefabs[address] = build; }

        /// <summary>What a scene holds: the builder's objects belong to the scene and wake after it.</summary>
        public static void RegisterScene(string name, Action build) { Scenes[name] = build; }

        /// <summary>An asset such as a Sprite or AudioClip that a load of this address returns.</summary>
        public static void RegisterAsset(string address, Object asset) { asset.name = address; Assets[address] = asset; }

        /// <summary>Starts the player: initialize methods, the first scene, then the after-load methods.</summary>
        public static void Boot(string firstScene)
        {
            Engine.InstallContext();
            RunInitializeMethods(m => m != RuntimeInitializeLoadType.AfterSceneLoad);
            if (firstScene != null) Engine.LoadSceneNow(firstScene, LoadSceneMode.Single);
            RunInitializeMethods(m => m == RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunInitializeMethods(Func<RuntimeInitializeLoadType, bool> when)
        {
            var methods = new List<(RuntimeInitializeLoadType, MethodInfo)>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || !assembly.GetReferencedAssemblies().Any(a => a.Name == "Whispered") && assembly != typeof(Host).Assembly) continue;
                foreach (var type in assembly.GetTypes())
                    foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && when(attr.loadType)) methods.Add((attr.loadType, m));
                    }
            }
            foreach (var (_, m) in methods.OrderBy(x => x.Item1 == RuntimeInitializeLoadType.AfterSceneLoad ? 9 : (int)x.Item1))
            {
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            Engine.InstallContext();
            // Game time advances by this fixed step, one thirtieth of a second by default, rather
            // than by measured frame time as it does in Unity.
            Engine.NextDeltaTime = deltaTime;
            Engine.Run(LowLevel.PlayerLoop.GetCurrentPlayerLoop());
        }

        /// <summary>Steps frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 3000, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step(deltaTime);
            }
            return condition();
        }

        /// <summary>Ends the run: every object (but UniRx's dispatcher), scene, pending load and registration is dropped.</summary>
        public static void Reset()
        {
            Engine.InstallContext();
            Engine.DestroyAll();
            Prefabs.Clear();
            Scenes.Clear();
            Assets.Clear();
            AssetStore.Clear();
            OpenedUrls.Clear();
            Errors.Clear();
            QuitRequested = false;
            Time.Reset();
            Input.acceleration = Vector3.zero;
            Input.mousePosition = Vector3.zero;
            PlayerPrefs.Reload();
            ClearUniTaskQueues();
        }

        /// <summary>A new run starts with the player-loop queues of UniTask empty, as a new player process does.</summary>
        static void ClearUniTaskQueues()
        {
            foreach (var field in new[] { "runners", "yielders" })
            {
                var queues = typeof(Cysharp.Threading.Tasks.PlayerLoopHelper).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) as Array;
                if (queues == null) continue;
                foreach (var queue in queues) queue?.GetType().GetMethod("Clear").Invoke(queue, null);
            }
        }
    }

    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> m_Queue = new Queue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) { lock (m_Queue) m_Queue.Enqueue((d, state)); }
        /// <summary>
        /// The callback runs at once on whichever thread calls Send. Unity's context does this only
        /// on the main thread; from other threads it queues the callback and waits.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) { d(state); }
        public override SynchronizationContext CreateCopy() { return this; }

        internal void Exec()
        {
            (SendOrPostCallback, object)[] work;
            lock (m_Queue) { work = m_Queue.ToArray(); m_Queue.Clear(); }
            foreach (var (d, state) in work)
            {
                try { d(state); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal static class Engine
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<AudioSource> AudioSources = new List<AudioSource>();
        internal static readonly List<Action> PendingLoads = new List<Action>();
        static readonly UnitySynchronizationContext s_Context = new UnitySynchronizationContext();
        static List<GameObject> s_Building;
        internal static float NextDeltaTime;

        internal static readonly Scene DontDestroyScene = new Scene(-1);
        static readonly Dictionary<int, string> s_SceneNames = new Dictionary<int, string> { { -1, "DontDestroyOnLoad" } };
        internal static readonly List<Scene> LoadedScenes = new List<Scene>();
        internal static Scene ActiveScene;
        static Scene s_TargetScene;
        static int s_NextHandle = 1;

        internal static void InstallContext() { SynchronizationContext.SetSynchronizationContext(s_Context); }
        internal static string SceneName(int handle) { return s_SceneNames.TryGetValue(handle, out var n) ? n : null; }

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
            go.m_Scene = s_TargetScene.IsValid() ? s_TargetScene : ActiveScene;
            if (s_Building != null)
            {
                go.m_Deferred = true;
                s_Building.Add(go);
            }
        }
        internal static void RegisterBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }
        internal static List<GameObject> Live() { return s_GameObjects.Where(g => !g.m_Destroyed).ToList(); }

        internal static MethodInfo Message(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!s_Messages.TryGetValue(key, out var m)) s_Messages[key] = m = mb.FindMessage(message);
            return m;
        }

        static void Send(MonoBehaviour mb, string message)
        {
            if (Message(mb, message) != null) mb.SendMessageNow(message);
        }

        // ---- lifecycle ----

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.m_Deferred) return;
            foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToList())
                if (!Wake(mb)) return;
            foreach (var child in go.transform.m_Children.ToList()) Activate(child.gameObject);
        }

        /// <summary>Awake, then OnEnable, of one behaviour of an active object; false once the object went inactive.</summary>
        internal static bool Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return true;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.gameObject.activeInHierarchy) return false;
            if (mb.enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed)
            {
                mb.m_OnEnableCalled = true;
                Send(mb, "OnEnable");
            }
            return true;
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                CallDisable(mb);
                mb.StopAllCoroutines();
            }
        }

        internal static void CallDisable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Send(mb, "OnDisable");
        }

        /// <summary>Runs a prefab or scene builder; its objects wake once it has returned.</summary>
        internal static GameObject Build(Func<GameObject> builder, string name, Transform parent, bool worldPositionStays = false)
        {
            var outer = s_Building;
            var built = s_Building = new List<GameObject>();
            GameObject root;
            try { root = builder(); }
            finally { s_Building = outer; }
            if (root != null)
            {
                root.name = name;
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            }
            if (outer != null) { outer.AddRange(built); return root; }
            foreach (var go in built) go.m_Deferred = false;
            foreach (var go in built.Where(g => g.transform.m_Parent == null || !built.Contains(g.transform.m_Parent.gameObject)))
                Activate(go);
            return root;
        }

        internal static void DestroyLater(Object obj) { if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                Deactivate(go);
                // In OnDestroy the objects still answer, but FindObjectOfType no longer finds them.
                foreach (var g in all) s_GameObjects.Remove(g);
                foreach (var mb in all.SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList())
                    if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnDestroy");
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components) Forget(c);
                    g.m_Destroyed = true;
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    CallDisable(mb);
                    mb.StopAllCoroutines();
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                }
                c.gameObject.m_Components.Remove(c);
                Forget(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Remove(mb);
                foreach (var co in Coroutines.Where(x => x.m_Owner == mb).ToList()) co.Stop();
            }
            if (c is AudioSource source) AudioSources.Remove(source);
        }

        /// <summary>UniRx's dispatcher stays, as the MessageBroker does: the process-wide singletons' polls run on it.</summary>
        internal static void DestroyAll()
        {
            foreach (var go in Live().Where(g => g.transform.m_Parent == null && g.GetComponent<UniRx.MainThreadDispatcher>() == null)) DestroyNow(go);
            s_PendingDestroy.Clear();
            PendingLoads.Clear();
            Coroutines.RemoveAll(co => !(co.m_Owner is UniRx.MainThreadDispatcher));
            LoadedScenes.Clear();
            ActiveScene = default(Scene);
        }

        // ---- scenes ----

        internal static Scene LoadSceneNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var loaded in LoadedScenes.ToList()) UnloadSceneNow(loaded);
            var scene = new Scene(s_NextHandle++);
            s_SceneNames[scene.handle] = name;
            LoadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || !ActiveScene.IsValid()) ActiveScene = scene;
            Host.Scenes.TryGetValue(name, out var builder);
            var previous = s_TargetScene;
            s_TargetScene = scene;
            try { Build(() => { builder?.Invoke(); return null; }, name, null); }
            finally { s_TargetScene = previous; }
            return scene;
        }

        internal static void UnloadSceneNow(Scene scene)
        {
            foreach (var go in Live().Where(g => g.transform.m_Parent == null && g.m_Scene == scene)) DestroyNow(go);
            LoadedScenes.Remove(scene);
            if (ActiveScene == scene) ActiveScene = LoadedScenes.FirstOrDefault();
        }

        // ---- the frame ----

        internal static void Run(PlayerLoopSystem system)
        {
            if (system.updateDelegate != null)
            {
                try { system.updateDelegate(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (system.subSystemList != null)
                foreach (var sub in system.subSystemList) Run(sub);
        }

        internal static void UpdateTime() { Time.Advance(NextDeltaTime); }

        internal static void CompleteLoads()
        {
            var loads = PendingLoads.ToList();
            PendingLoads.RemoveRange(0, loads.Count);
            foreach (var load in loads)
            {
                try { load(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static List<MonoBehaviour> Running()
        {
            return s_Behaviours.Where(mb => !mb.m_Destroyed && !mb.gameObject.m_Deferred && mb.isActiveAndEnabled).ToList();
        }

        internal static void BehaviourUpdate()
        {
            foreach (var mb in Running())
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Send(mb, "Start");
            }
            foreach (var mb in Running()) if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "Update");
        }

        internal static void BehaviourLateUpdate()
        {
            foreach (var mb in Running()) if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in Coroutines.ToList())
                if (!co.m_Done && co.m_Frame < Time.frameCount && ready(co)) co.Advance();
        }

        internal static void DelayedDynamicFrameRate()
        {
            Resume(co =>
            {
                switch (co.m_Waiting)
                {
                    case WaitForEndOfFrame _: return false;
                    case WaitForFixedUpdate _: return false;
                    case WaitForSeconds _: return Time.time >= co.m_WakeTime;
                    case Coroutine other: return other.m_Done;
                    case AsyncOperation op: return op.isDone;
                    default: return true;
                }
            });
        }

        internal static void DelayedFixedFrameRate() { Resume(co => co.m_Waiting is WaitForFixedUpdate); }

        internal static void EndOfFrame()
        {
            foreach (var co in Coroutines.ToList())
                if (!co.m_Done && co.m_Waiting is WaitForEndOfFrame && co.m_Frame <= Time.frameCount) co.Advance();
        }

        internal static void DelayedTasks() { s_Context.Exec(); }

        internal static void UpdateAudio()
        {
            foreach (var source in AudioSources.ToList()) source.Advance(Time.unscaledDeltaTime);
        }

        internal static void DestroyPending()
        {
            var pending = s_PendingDestroy.ToList();
            s_PendingDestroy.Clear();
            foreach (var obj in pending) DestroyNow(obj);
        }
    }
}
