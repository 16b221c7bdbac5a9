using UnityEngine;

namespace Pelraro.Messaging.Request
{
    /// <summary>
    /// シーンの操作方法
    /// </summary>
    public enum SceneOperation
    {
        /// <summary>
        /// なし
        /// </summary>
        None,
        /// <summary>
        /// 遷移する
        /// </summary>
        Move,
        /// <summary>
        /// 追加でロードする
        /// </summary>
        Add,
        /// <summary>
        /// 破棄する
        /// </summary>
        Unload,
    }
}
