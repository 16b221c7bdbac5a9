/*
 * Publishes a voice request for a name built from a prefix and a random number between the
 * configured bounds. It does nothing when the prefix is empty.
 */
using UnityEngine;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
namespace Pelraro.Sound
{

    public class VoiceVariationPlayer : MonoBehaviour
    {
        [SerializeField] int VoicePostfixMinNum = 1;
        [SerializeField] int VoicePostfixMaxNum = 1;
        [SerializeField] string VoicePrefix = default;

        /// <summary>
        /// Voiceを再生する
        /// </summary>
        public void PlayVoice()
        {
            if (string.IsNullOrEmpty(VoicePrefix)) return;
            Messenger.Publish(SoundManagementRequest.CreateVoiceRequest(RandomVoice(VoicePostfixMinNum, VoicePostfixMaxNum, VoicePrefix)));
        }

        string RandomVoice(int min, int max, string prefix)
        {
            // Random.Range with ints excludes the upper bound, hence max+1: min 1 and max 3 with
            // prefix "v" gives v1, v2 or v3.
            int random = Random.Range(min, max+1);
            return prefix + random;
        }
    }
}
