/*
 * Publishes a sound-effect request for the configured filename whenever the attached Toggle
 * changes value, whether it turns on or off, because OnClickButton ignores isOn.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UnityEngine;
using UnityEngine.UI;

namespace Pelraro.Sound
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleSEPlayer : MonoBehaviour
    {

        [SerializeField] string SEFilename = default;

        Toggle toggle;
        // Start is called before the first frame update
        void Start()
        {
            toggle = GetComponent<Toggle>();
            // The listener is added in Start, so value changes before then play no sound.
            toggle.onValueChanged.AddListener(OnClickButton);
        }

        /// <summary>
        /// SEを再生する
        /// </summary>
        public void OnClickButton(bool isOn)
        {
            Messenger.Publish(SoundManagementRequest.CreateSERequest(SEFilename));
        }

    }
}
