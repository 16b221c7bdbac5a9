/*
 * Volume settings window with three sliders for BGM, sound effects and voice. The sliders work in
 * percent while the sound manager takes a fraction, so values are multiplied or divided by 100.
 * Every slider move applies at once, and OK applies all three again and closes the window.
 */
using UnityEngine;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Sound;
using Whispered.Model;
using Pelraro;


namespace Whispered.View
{
    public class SoundConfigWindow : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.Slider BGMSlider;

        [SerializeField]
        private UnityEngine.UI.Slider SESlider;

        [SerializeField]
        private UnityEngine.UI.Slider VoiceSlider;

        private const float PERCENT = 100;


        public void OnEnable()
        {
            // A manager volume of 0.8 shows as 80 on the slider.
            BGMSlider.value = SoundManager.Instance.GetBGMVolume() * PERCENT;
            SESlider.value = SoundManager.Instance.GetSEVolume() * PERCENT;
            VoiceSlider.value = SoundManager.Instance.GetVoiceVolume() * PERCENT;
            // Listeners are added after the initial values are set, so filling the sliders does
            // not call these volume handlers.
            BGMSlider.onValueChanged.AddListener(OnBGMValueChange);
            SESlider.onValueChanged.AddListener(OnSEValueChange);
            VoiceSlider.onValueChanged.AddListener(OnVoiceValueChange);
        }
        public void OnClickOK()
        {
            SoundManager.Instance.ChangeBGMVolume(BGMSlider.value / PERCENT);
            SoundManager.Instance.ChangeSEVolume(SESlider.value / PERCENT);
            SoundManager.Instance.ChangeVoiceVolume(VoiceSlider.value / PERCENT);
            Destroy(gameObject);
        }

        public void OnBGMValueChange(float value)
        { SoundManager.Instance.ChangeBGMVolume(BGMSlider.value / PERCENT); }
        
        public void OnSEValueChange(float value)
        { SoundManager.Instance.ChangeSEVolume(SESlider.value / PERCENT); }

        public void OnVoiceValueChange(float value)
        { SoundManager.Instance.ChangeVoiceVolume(VoiceSlider.value / PERCENT); }

        public void OnSEPointerUp()
        {
            Messenger.Publish(SoundManagementRequest.CreateSERequest("se_ping"));
        }

        public void OnVoicePointerUp()
        {
            // Previews with the same clip name pattern as character making, using the saved
            // character type, e.g. type 1 gives voice_player1_turn.
            Messenger.Publish(SoundManagementRequest.CreateVoiceRequest("voice_player" + ModelManager.Instance.UserData.CharacterType + "_turn"));
        }
    }
}
