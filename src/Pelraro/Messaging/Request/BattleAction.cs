using UnityEngine;

namespace Pelraro.Messaging.Request
{
    /// <summary>
    /// 行動の内容
    /// </summary>
    public enum BattleAction
    {
        /// <summary>
        /// なし
        /// </summary>
        None,
        /// <summary>
        /// ガード
        /// </summary>
        Guard,
        /// <summary>
        /// 攻撃
        /// </summary>
        Attack,
        /// <summary>
        /// チャージスキル実行
        /// </summary>
        ExecuteChargeSkill,
        /// <summary>
        /// ダメージを受けた
        /// </summary>
        Damaged,
    }
}
