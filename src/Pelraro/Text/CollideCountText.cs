using System.Collections;
using TMPro;
using UnityEngine;
using UniRx;
using Pelraro.Counter;

namespace Pelraro.Text
{
    /// <summary>
    /// Shows the latest CollideScreenEdgeCounter count as text.
    /// </summary>
    public class CollideCountText : MonoBehaviour
    {
        [SerializeField, Tooltip("カウンターコンポーネント")]
        private CollideScreenEdgeCounter Counter = null;

        [SerializeField, Tooltip("適用するTextMeshProUGUI")]
        protected TextMeshProUGUI TextMeshPro = null;

        private int NowCouunt = -1;

        /// <summary>
        /// The text is reset in Regist, once its lookup has found TextMeshPro.
        /// </summary>
        void OnEnable()
        {
            // Each enable starts another coroutine and subscription, which lasts until this
            // object is disabled.
            StartCoroutine(Regist());
        }

        /// <summary>
        /// 購読登録
        /// </summary>
        protected virtual IEnumerator Regist()
        {
            if (!TextMeshPro)
            {
                TextMeshPro = GetComponent<TextMeshProUGUI>();
                while (TextMeshPro == null) yield return null;
            }
            // 0で初期化
            TextMeshPro.text = "0";

            if (!Counter)
            {
                Counter = GetComponent<CollideScreenEdgeCounter>();
                while (Counter == null) yield return null;
            }

            while (Counter.CountObserver == null) yield return null;

            // Reached only once CountObserver exists, which is checked once per frame.
            NowCouunt = 0;
            Counter.CountObserver
                .TakeUntilDisable(this)
                .Subscribe(count =>
                {
                    NowCouunt = (int)count;
                    TextMeshPro.text = string.Format("{0}", NowCouunt);
                })
                .AddTo(this);
        }

    }
}
