/*
 * Shows a TimeCounter's value in a TextMeshPro label. Every enable starts a coroutine that finds
 * the label and the counter on this object if they are unassigned, clears the text and waits until
 * CountObserver exists. It then subscribes until disable and writes each value with DecimalPlaces
 * fraction digits.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UniRx;
using Pelraro.Counter;

namespace Pelraro.Text
{
    public class TimeCountText : MonoBehaviour
    {
        [SerializeField, Tooltip("カウンターの小数点以下の桁数")]
        protected int DecimalPlaces = 2;

        [SerializeField, Tooltip("カウンターコンポーネント")]
        private TimeCounter TimeCounter = null;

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
            // 空文字で初期化
            // 値のリセットが面倒な場合、空文字で登録時にinitializeCountを登録する手間を省くため
            TextMeshPro.text = string.Empty;

            // !TimeCounter uses Unity's null check, so a destroyed counter also triggers a new
            // lookup.
            if (!TimeCounter)
            {
                TimeCounter = GetComponent<TimeCounter>();
                while (TimeCounter == null) yield return null;
            }

            while (TimeCounter.CountObserver == null) yield return null;

            // Starts from the counter's InitializeCount, and the first emitted value replaces it.
            NowCouunt = TimeCounter.InitializeCount;
            TimeCounter.CountObserver
                .TakeUntilDisable(this)
                .Subscribe(time =>
                {
                    NowCouunt = (int)time;
                    // With 0 places the cast drops the fraction, so 12.9 shows as 12; with 2
                    // places the format string is "F2", so 3.14159 shows as 3.14.
                    if (DecimalPlaces == 0)
                    {
                        TextMeshPro.text = NowCouunt.ToString();
                    }
                    else
                    {
                        TextMeshPro.text = string.Format("{0}", time.ToString("F" + DecimalPlaces));
                    }
                })
                .AddTo(this);
        }
    }
}
