/*
 * Publishes a sound-effect request with a configured file name whenever the attached Button is
 * clicked. The listener is added at Start, and the method is public so it can also be called
 * directly.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UnityEngine;
using UnityEngine.UI;

namespace Pelraro.Sound
{
    [RequireComponent( typeof( Button ) )]
    public class ButtonSEPlayer : MonoBehaviour
    {
        [SerializeField]
        private string SEFilename;

        private Button button;

        private void Start()
        {
            button = GetComponent<Button>();
            // RequireComponent ensures a Button is present, so the lookup here is not
            // null-checked.
            button.onClick.AddListener( OnClickButton );
        }

        /// <summary>
        /// ボタンをクリックした際に呼ばれる
        /// </summary>
        public void OnClickButton()
        {
            Messenger.Publish( SoundManagementRequest.CreateSERequest( SEFilename ) );
        }
    }
}
