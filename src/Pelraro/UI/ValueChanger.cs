/*
 * An integer stepper: a TextMeshProUGUI on this object shows Value, LeftButton lowers it and
 * RightButton raises it, and each button is hidden while Value sits at its limit. Setting Value
 * stores it in ReactiveNowValue and recomputes both buttons. Start subscribes the text to that
 * property and applies initialValue. The click handlers clamp the result into minValue..maxValue.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Pelraro;
 
namespace Pelraro.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class ValueChanger : MonoBehaviour
    {
        /// <summary>現在の値を検知する変数</summary>
        public ReactiveProperty<int> ReactiveNowValue { get; } = new ReactiveProperty<int>(0);

        /// <summary>現在の値</summary>
        public int Value
        {
            get { return ReactiveNowValue.Value; }
            set
            {
                ReactiveNowValue.Value = value;
                // Every assignment, including the clamping ones in the click handlers, reruns the
                // limit check.
                ActivateButton();
            }
        }
        /// <summary>値の最大値</summary>
        public int MaxValue {
            get { return maxValue; }
            set { maxValue = value;}
        }
        /// <summary>値の最小値</summary>
        int MinValue {
            get { return minValue; }
            set { minValue = value;}
        }

        [SerializeField]
        Button LeftButton;

        [SerializeField]
        Button RightButton;

        /// <summary>表示するUIのテキスト</summary>
        TextMeshProUGUI ValueText = null;

        [SerializeField]
        int maxValue;

        [SerializeField]
        int minValue;

        [SerializeField]
        int initialValue;

        private void Awake()
        {
            ValueText = GetComponent<TextMeshProUGUI>();
        }
        
        // Use this for initialization
        void Start()
        {
            // 現在値が変更されたタイミングで変更を検知しUIに反映
            ReactiveNowValue
                .ObserveEveryValueChanged(a => a.Value)
                .Subscribe(a => {
                        // ObserveEveryValueChanged polls once per frame, so the text shows the
                        // value as of that frame, not a value that was set and then clamped within
                        // one click.
                        ValueText.text = a.ToString();
                    })
                .AddTo(this);
                    
            LeftButton.gameObject.SetActive(true);
            RightButton.gameObject.SetActive(true);

            // 値の初期化. The setter then hides the button of a limit that the value sits on.
            Value = initialValue;
        }

        private void OnEnable()
        {
            // On the first enable this runs before Start, against the property's starting value of
            // 0, and Start then corrects it.
            ActivateButton();
        }

        /// <summary>
        /// UIデクリメントボタン押下時に呼ぶメソッド
        /// </summary>
        public void OnClickDecrease()
        {
            LeftButton.gameObject.SetActive(true);
            RightButton.gameObject.SetActive(true);
            
            // Example with minValue 0: from 1 the value drops to 0 and the left button hides; from
            // 0 it would become -1 and is set back to 0.
            Value--;
            if (!(Value > minValue))
            {
                Value = minValue;
                LeftButton.gameObject.SetActive(false);
            }
        }
 
        /// <summary>
        /// UIインクリメントボタン押下時に呼ぶメソッド
        /// </summary>
        public void OnClickIncrease()
        {
            LeftButton.gameObject.SetActive(true);
            RightButton.gameObject.SetActive(true);
            
            Value++;
            if (!(Value < maxValue))
            {
                Value = maxValue;
                RightButton.gameObject.SetActive(false);
            }
        }

        void ActivateButton()
        {
            // Uses not-less and not-greater tests, so a value at or beyond a limit hides that
            // side: with min 0, max 5 and Value 5, RightButton hides and LeftButton shows.
            if (!(Value < maxValue))
            {
                RightButton.gameObject.SetActive(false);
            }
            else
            {
                RightButton.gameObject.SetActive(true);
            }
            
            if(!(Value > minValue))
            {
                LeftButton.gameObject.SetActive(false);
            }
            else
            {
                LeftButton.gameObject.SetActive(true);
            }
        }
        
    }
}
