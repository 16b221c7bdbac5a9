/*
 * Shows a slider's value as text. At Start it takes the slider and the TextMeshPro text from this
 * object if they are not assigned, then writes the current value once. OnValueChanged rewrites the
 * text whenever it is invoked, for example from the slider's change event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelraro.Text
{
    /// <summary>
    /// スライダーに指定された値をテキストにして表示するクラス
    /// </summary>
    [RequireComponent( typeof( TextMeshProUGUI ) )]
    public class SliderValueGetter : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private TextMeshProUGUI ValueText;

        void Start()
        {
            // If either reference cannot be found, Start returns without writing any text.
            if ( slider == null ) {
                slider = GetComponent<Slider>();
                if ( slider == null )
                    return;
            }

            if ( ValueText == null ) {
                ValueText = GetComponent<TextMeshProUGUI>();
                if ( ValueText == null )
                    return;
            }

            OnValueChanged( slider.value );
        }

        /// <summary>
        /// スライダーの値が変化した時に呼ばれるメソッド
        /// </summary>
        public void OnValueChanged( float value )
        {
            // Reads slider.value instead of the parameter, so the text shows the slider's current
            // value, formatted by float's default ToString.
            ValueText.text = slider.value.ToString();
        }
    }
}
