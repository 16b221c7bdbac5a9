/*
 * Carries out scene requests published through Messenger. The static constructor, run on first use
 * of the class, subscribes SceneLoadRequest, which shows the loading window and runs
 * ExecuteSceneEvent. That method flattens a request and its SubSceneRequest chain, orders the
 * entries by the integer value of Operation, and hands the number of Add and Move entries to
 * LoadingWindowManager as the pending count. Moves are awaited one at a time. Adds run only for
 * scenes not yet loaded and Unloads only for loaded ones, and these are awaited together at the
 * end.
 */
using Pelraro.Messaging;
using Pelraro.Resource;
using Pelraro.Messaging.Request;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelraro
{
    public class SceneManager 
    {

        #region インスタンス
        /// <summary>
        /// インスタンス
        /// </summary>
        public static SceneManager Instance { get; private set; } = new SceneManager();

        #endregion

        #region 静的メソッド

        /// <summary>
        /// 初期化
        /// </summary>
        public static void Load()
        {
            // Calling Load is enough to run the static constructor, and so to subscribe to scene
            // requests.
            if (Instance == null)
            {
                Instance = new SceneManager();
            }
        }

        #endregion

        #region Messaging
        /// <summary>
        /// コンストラクタ
        /// </summary>
        static SceneManager()
        {
            Messenger.Subscribe<SceneOperationRequest>(SceneLoadRequest);
        }

        /// <summary>
        /// シーン読込処理（Messaging）
        /// </summary>
        /// <param name="req"></param>
        static async void SceneLoadRequest(SceneOperationRequest req)
        {
            // Because this is async void, the publisher's call returns at the first unfinished
            // await, and exceptions are not passed back to it.
            LoadingWindowManager.Instance.gameObject.SetActive(true);

            await ExecuteSceneEvent(req);
        }
        #endregion

        #region メソッド

        /// <summary>
        /// シーンイベントおを実行する
        /// </summary>
        /// <param name="req"></param>
        static async Task ExecuteSceneEvent(SceneOperationRequest req)
        {
            List<SceneOperationRequest> sceneLoadRequests = new List<SceneOperationRequest>();
            sceneLoadRequests.Add(req);

            var subReq = req.SubSceneRequest;
            while (subReq != null)
            {
                sceneLoadRequests.Add(subReq);
                subReq = subReq.SubSceneRequest;
            }
            // OrderBy is stable, so entries with the same Operation keep their chain order; the
            // query is deferred and runs again for the count below and for the loop.
            var orderList = sceneLoadRequests.OrderBy(a => (int)a.Operation);

            // Adds for scenes that are already loaded are counted here, although the loop skips
            // them.
            int loadCount = orderList.Where(x=>(x.Operation == SceneOperation.Add || x.Operation == SceneOperation.Move)).Count();
            LoadingWindowManager.Instance.SetLoadSceneCount(loadCount);
            Debug.LogFormat("SceneLoadCount : {0}", loadCount);

            List<Task<Scene>> loaders = new List<Task<Scene>>();
            bool isMoved = false;
            foreach (var request in orderList)
            {
                Debug.LogFormat("{0} : {1}", request.SceneName, request.Operation);
                switch (request.Operation)
                {
                    // Each Move is awaited before the next entry is handled, so later entries
                    // start only after it finishes.
                    case SceneOperation.Move:
                        //Load
                        await ResourceLoader.MoveScene(request.SceneName);
                        isMoved = true;
                        break;
                    case SceneOperation.Add:
                        // continue moves to the next entry and skips the end log line.
                        if (CheckExistScene(request.SceneName))continue;

                        loaders.Add(ResourceLoader.AddScene(request.SceneName));
                        break;
                    case SceneOperation.Unload:                        
                        if (!CheckExistScene(request.SceneName)) continue;

                        loaders.Add(ResourceLoader.UnloadScene(request.SceneName));
                        break;
                }
                Debug.LogFormat("{0} : {1} : end.", request.SceneName, request.Operation);
            }

            // When nothing was started and no Move ran, the window is hidden here at once.
            if (loaders.Count == 0 && isMoved == false)
            {
                LoadingWindowManager.Instance.gameObject.SetActive(false);
            }

            if (loaders.Count > 0)
            {
                await Task.WhenAll(loaders);
            }
        }

        /// <summary>
        /// Compares by name against each currently loaded scene and returns true at the first
        /// match.
        /// </summary>
        static bool CheckExistScene(string scene)
        {
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
            {
                var sceneData = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
                if (sceneData.name == scene)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
