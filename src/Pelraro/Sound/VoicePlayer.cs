/*
 * Publishes a voice request for the configured filename once in Start and again on each call to
 * PlayVoice.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UnityEngine;
namespace Pelraro.Sound
{
    public class VoicePlayer : MonoBehaviour
    {
        [SerializeField] string VoiceFilename = default;

        void Start()
        {
            PlayVoice();
        }

        public void PlayVoice()
        {
            Messenger.Publish(SoundManagementRequest.CreateVoiceRequest(VoiceFilename));
        }
    }
}
