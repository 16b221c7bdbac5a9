using UnityEngine;
using Cysharp.Threading.Tasks;
using Pelraro.Resource;

namespace Pelraro
{
    /// <summary>
    /// TimeScaleを管理するクラス
    /// </summary>
    public class TimeManager
    {
        #region プロパティ

        /// <summary>
        /// ポーズ状態
        /// </summary>
        public bool IsPause { get; set; } = false;

        #endregion

        #region シングルトン

        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        public static TimeManager Instance { get; } = new TimeManager();

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private TimeManager(){}
        
    }
}
