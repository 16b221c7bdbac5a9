/*
 * Tracks how many scene loads a singleton loading window is waiting for. SetLoadSceneCount sets
 * the number, each UnsetLoadingWindow call lowers it, and the window deactivates at zero or below.
 * Both methods lock one object, so changes happen one at a time.
 */
using UnityEngine;

namespace Pelraro
{
    /// <summary>
    /// ローディングウィンドウを管理するクラス
    /// </summary>
    public class LoadingWindowManager : SingletonMonoBehaviour<LoadingWindowManager>
    {
        /// <summary>
        /// 読込待ちのシーン数
        /// </summary>
        private int LoadingWindowCount = 0;

        private object syncObj = new object();

        /// <summary>
        /// 読込完了を通知し、すべて完了したらウィンドウを閉じる
        /// </summary>
        public void UnsetLoadingWindow()
        {
            lock (syncObj)
            {
                LoadingWindowCount--;
                Debug.LogFormat("UnsetLoadWindow called. {0}", LoadingWindowCount);
                // Surplus calls are absorbed: from a count of 1, a second call gives -1, which is
                // reset to 0.
                if (LoadingWindowCount <= 0)
                {
                    LoadingWindowCount = 0;
                    gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 読込待ちのシーン数を設定する
        /// </summary>
        /// <param name="count">シーン数</param>
        public void SetLoadSceneCount(int count)
        {
            lock (syncObj)
            {
                LoadingWindowCount = count;
            }
        }
    }
}
