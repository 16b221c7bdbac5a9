/*
 * Colors the TextMeshProUGUI on this object with OnTextColor or OffTextColor to match a toggle's
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Pelraro.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class ToggleButtonFontColorChanger : MonoBehaviour
    {
        [SerializeField]
        private Toggle toggleButton;
        
        [SerializeField]
        private Color OnTextColor;
        [SerializeField]
        private Color OffTextColor;

        private TextMeshProUGUI Text;

        void Start()
        {
            toggleButton.onValueChanged.AddListener(OnToggleValueChanged);
            Text = GetComponent<TextMeshProUGUI>();
            // Applies the current state once, since the listener only fires on later changes; Text
            // must be fetched first because the handler uses it.
            OnToggleValueChanged(toggleButton.isOn);
        }
        
        private void OnToggleValueChanged(bool isOn)
        {
            if (isOn)
            {
                Text.color = OnTextColor;
            }
            else
            {
                Text.color = OffTextColor;
            }
        }
    }
}
