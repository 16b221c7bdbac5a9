/*
 * Wraps Addressables loading of assets, prefab instances, label dependencies and scenes in
 * Task-returning methods. The extension class makes IAsyncOperation awaitable by completing a
 * TaskCompletionSource from the Completed event. The private loaders attach a logging handler
 * before they await. Unloading a scene by string resolves that string against the names of scenes
 * that are already loaded.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

namespace Pelraro.Resource
{
    public static class IAsyncOperationExtensions
    {
        /// <summary>
        /// Each await subscribes a new handler, and the awaiter yields operation.Result once
        /// Completed fires; TrySetResult ignores any repeat firing.
        /// </summary>
        public static TaskAwaiter<T> GetAwaiter<T>(this IAsyncOperation<T> ao)
        {
            var tcs = new TaskCompletionSource<T>();
            ao.Completed += (operation) => tcs.TrySetResult(operation.Result);
            return tcs.Task.GetAwaiter();
        }
    }

    public static class ResourceLoader
    {
        public static async Task<T> Load<T>(string address)
            where T : UnityEngine.Object
        {
            return await LoadResource<T>(address);
        }

        /// <summary>
        /// 非同期でリソースの読み込みを行う
        /// </summary>
        public static IAsyncOperation<T> GetAsyncOperation<T>(string address)
            where T : UnityEngine.Object
        {
            // Returns the raw operation, so callers can attach their own Completed handlers or
            // await it through the extension above.
            return Addressables.LoadAsset<T>(address);
        }

        /// <summary>
        /// プレハブを生成
        /// </summary>
        public static async Task<GameObject> Instantiate(string address, Transform parent = null, bool instantiateInWorldSpace = false)
        {
            return await LoadPrefab(address, parent, instantiateInWorldSpace);
        }

        /// <summary>
        /// ラベルを指定してロード
        /// </summary>
        public static async Task LoadFromLabel(string label)
        {
            // Downloads the dependencies of every asset that carries the label; the returned task
            // carries no value.
            await PreloadDependencie(label);
        }

        /// <summary>
        /// 指定したシーンを表示(操作をもつ)
        /// </summary>
        public static async Task<Scene> MoveScene(string address)
        {
            // Addressables uses Single mode by default, so the loaded scenes are replaced by the
            // new one.
            return await Addressables.LoadScene(address);
        }

        /// <summary>
        /// 指定したシーンを表示
        /// </summary>
        public static async Task<Scene> AddScene(string address)
        {
            return await Addressables.LoadScene(address, LoadSceneMode.Additive);
        }
        
        /// <summary>
        /// 指定したシーンを終了
        /// </summary>
        public static async Task<Scene> UnloadScene(Scene scene)
        {
            return await Addressables.UnloadScene(scene);
        }

        /// <summary>
        /// 指定したシーンを終了
        /// </summary>
        public static async Task<Scene> UnloadScene(string address)
        {
            // The address is treated as a scene name, so it must equal the name of a scene that is
            // already loaded, or GetSceneByName throws before any unload starts.
            var scene = GetSceneByName(address);
            return await Addressables.UnloadScene(scene);
        }

        public static Scene GetSceneByName(string name)
        {
            // SceneManager searches only loaded scenes; for an unknown name it returns an invalid
            // Scene struct rather than null, which is why IsValid is checked.
            var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(name);
            if (scene.IsValid())
            {
                return scene;
            }
            else
            {
                throw new ArgumentException(string.Format("Scene is not fount. scene = {0}", name));
            }
        }

        public static void DisableScene(string address)
        {
        }

        public static void EnableScene(string address)
        {
        }

        private static async Task<T> LoadResource<T>(string address)
            where T : UnityEngine.Object
        {
            var resource = GetAsyncOperation<T>(address);
            var trace = Environment.StackTrace;
            // The closure captures the address for the log message, and the await then yields the
            // loaded asset.
            resource.Completed += action => Debug.LogFormat("Resource load complete. resource = {0}", address);
            return await resource;
        }

        private static async Task<GameObject> LoadPrefab(string address, Transform parent = null, bool instantiateInWorldSpace = false)
        {
            var prefab = Addressables.Instantiate(address, parent, instantiateInWorldSpace);
            var trace = Environment.StackTrace;
            prefab.Completed += action =>
            {
                Debug.LogFormat("Prefab load complete. prefab = {0}", address);
                // Names the new instance after its address, replacing the default name Unity gives
                // to instantiated copies.
                action.Result.name = address;
            };
            return await prefab;
        }

        private static async Task PreloadDependencie(string label)
        {
            var preloadOperation = Addressables.DownloadDependencies(label);
            var trace = Environment.StackTrace;
            preloadOperation.Completed += action => { Debug.LogFormat("Resource load complete. label = {0}", label); };
            // The awaited value is discarded, so the method only waits for the download to finish.
            await preloadOperation;
        }

    }
}
