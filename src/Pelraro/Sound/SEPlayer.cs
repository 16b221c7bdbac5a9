/*
 * Publishes a sound-effect request for a configured file name once at Start, and again each time
 * PlaySE is called, for example from a UI event.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UnityEngine;

namespace Pelraro.Sound
{
    public class SEPlayer : MonoBehaviour
    {
        [SerializeField]
        private string SEFilename;

        // Start is called before the first frame update
        void Start()
        {
            PlaySE();
        }

        public void PlaySE()
        {
            Messenger.Publish( SoundManagementRequest.CreateSERequest( SEFilename ) );
        }
    }
}
