// Stand-in for UnityEngine.SceneManagement and for Addressables (UnityEngine.AddressableAssets,
// UnityEngine.ResourceManagement.AsyncOperations) as the game calls them. A load completes in the
// next frame's EarlyUpdate; Completed fires at once for a handler added after completion. Scenes
// and prefabs hold what the host registered for their address; other assets come from AssetStore.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        public int handle { get { return m_Handle; } }
        public string name { get { return Engine.SceneName(m_Handle); } }
        public bool IsValid() { return m_Handle != 0; }

        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        public static int sceneCount { get { return Engine.LoadedScenes.Count; } }
        public static Scene GetSceneAt(int index) { return Engine.LoadedScenes[index]; }
        public static Scene GetActiveScene() { return Engine.ActiveScene; }
        public static Scene GetSceneByName(string name)
        {
            return Engine.LoadedScenes.FirstOrDefault(s => s.name == name);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public interface IAsyncOperation
    {
        bool IsDone { get; }
        object Result { get; }
    }

    public interface IAsyncOperation<TObject> : IAsyncOperation
    {
        new TObject Result { get; }
        event Action<IAsyncOperation<TObject>> Completed;
    }

    internal sealed class AsyncOperationStandIn<TObject> : IAsyncOperation<TObject>
    {
        Action<IAsyncOperation<TObject>> m_Completed;

        /// <summary>The work runs when the operation completes, in a later frame.</summary>
        internal AsyncOperationStandIn(Func<TObject> work)
        {
            Engine.PendingLoads.Add(() =>
            {
                // If work throws, IsDone stays false and Completed never fires. This stub has no
                // failed state, unlike Addressables, whose operations end with a failed status and
                // still raise Completed.
                Result = work();
                IsDone = true;
                var completed = m_Completed;
                m_Completed = null;
                completed?.Invoke(this);
            });
        }

        public bool IsDone { get; private set; }
        public TObject Result { get; private set; }
        object IAsyncOperation.Result { get { return Result; } }

        public event Action<IAsyncOperation<TObject>> Completed
        {
            add { if (IsDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static IAsyncOperation<TObject> LoadAsset<TObject>(object key) where TObject : class
        {
            // Each key is cast to string when the work runs, so any other key type throws
            // InvalidCastException. Addressables also accepts other key types, such as resource
            // locations.
            return new AsyncOperationStandIn<TObject>(() => AssetStore.Load((string)key, typeof(TObject)) as TObject);
        }

        public static IAsyncOperation<GameObject> Instantiate(object key, Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return new AsyncOperationStandIn<GameObject>(() =>
            {
                var prefab = (GameObject)AssetStore.Load((string)key, typeof(GameObject));
                return Object.Instantiate(prefab, parent, instantiateInWorldSpace);
            });
        }

        public static IAsyncOperation<Scene> LoadScene(object key, LoadSceneMode loadMode = LoadSceneMode.Single)
        {
            return new AsyncOperationStandIn<Scene>(() => Engine.LoadSceneNow((string)key, loadMode));
        }

        public static IAsyncOperation<Scene> UnloadScene(Scene scene)
        {
            return new AsyncOperationStandIn<Scene>(() => { Engine.UnloadSceneNow(scene); return scene; });
        }

        /// <summary>The content is local, so there is nothing to download.</summary>
        public static IAsyncOperation<IList<object>> DownloadDependencies(object key)
        {
            return new AsyncOperationStandIn<IList<object>>(() => new List<object>());
        }

        /// <summary>The content is local, so nothing is left to download.</summary>
        public static IAsyncOperation<long> GetDownloadSize(object key)
        {
            return new AsyncOperationStandIn<long>(() => 0L);
        }
    }
}
