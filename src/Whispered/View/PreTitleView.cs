/*
 * Pre-title screen. On start it clears the loading overlay, requests the BGM named in the
 * inspector through the sound messenger, and then requests the pre-title voice.
 */
using UnityEngine;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Sound;


namespace Whispered.View
{
    public class PreTitleView : MonoBehaviour
    {
        [SerializeField]
        private string BGMFilename;
        private void Start()
        {
            LoadingWindowManager.Instance.UnsetLoadingWindow();
            Messenger.Publish(
                SoundManagementRequest.CreateBGMRequest(
                    SoundEvent.PlayNow,
                    BGMFilename,
                    true,
                    0
                    )
                );
            Messenger.Publish(SoundManagementRequest.CreateVoiceRequest("PreTitleVoice"));
        }
    }
}
