/*
 * Shows an ICounter's value in a TextMeshPro label. Every enable starts a coroutine that finds the
 * label and the counter on this object if they are unassigned, writes "0" and waits until
 * CountObserver exists. It then writes each emitted value until the component is disabled.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using TMPro;

namespace Pelraro.Text
{
    public class CountText : MonoBehaviour
    {
        [SerializeField, Tooltip("カウンターコンポーネント")]
        private Counter.ICounter Counter = null;

        [SerializeField, Tooltip("適用するTextMeshProUGUI")]
        protected TextMeshProUGUI TextMeshPro = null;

        private int NowCouunt = -1;
        void OnEnable()
        {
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

            // Counter is an interface, so this is a plain C# null test, not Unity's
            // destroyed-object check.
            if (Counter == null)
            {
                Counter = GetComponent<Counter.ICounter>();
                while (Counter == null) yield return null;
            }

            while (Counter.CountObserver == null) yield return null;

            NowCouunt = 0;
            // TakeUntilDisable ends the subscription on disable, so each later enable subscribes
            // again.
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
