/*
 * Plays a sample voice when its toggle is switched on, naming the clip from the toggle's value
 * label, e.g. label 3 gives voice_player3_turn.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Sound;

namespace Whispered.View.CharacterMake
{
    [RequireComponent(typeof(Toggle))]
    public class SelectCharacterVoicePlayer : MonoBehaviour
    {
        [SerializeField]
        private Text valueText = null;

        private Toggle toggle = null;

        public void Start()
        {
            toggle = GetComponent<Toggle>();
        }

        public void OnValueChanged(bool isOn)
        {
            // Events that arrive before Start has cached the Toggle are ignored; the state is read
            // from the toggle rather than from the argument.
            if (toggle == null) return;
            if (toggle.isOn)
            {
                Messenger.Publish<SoundManagementRequest>(SoundManagementRequest.CreateVoiceRequest("voice_player" + valueText.text + "_turn"));
            }
        }
    }
}
