/*
 * Settings menu handlers. Each button opens a window prefab loaded by name, opens a web page whose
 * address is stored in a text asset, or publishes a request to move to the title scene.
 */
using System;
using System.Text;
using UnityEngine;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Resource;

namespace Whispered.View
{
    public class ConfigView : MonoBehaviour
    {
        private void OnEnable()
        {
            // Clears the loading overlay as soon as the view becomes active.
            LoadingWindowManager.Instance.UnsetLoadingWindow();
        }

        /// <summary>
        /// async void lets the button event start the load without waiting for it; exceptions from
        /// the load are not returned to the caller.
        /// </summary>
        public async void OnClickPlayerSetting()
        {
            await ResourceLoader.Instantiate("CharacterSettingWindow");
        }

        public void OnClickPreDownloard()
        {
        }

        public async void OnClickHelp()
        {
            await ResourceLoader.Instantiate("HelpWindow");
        }

        public async void OnClickConfig()
        {
            await ResourceLoader.Instantiate("SoundConfigWindow");
        }

        public async void OnClickOficialWebSite()
        {
            TextAsset URLFile = await ResourceLoader.Load<TextAsset>("OfficialWebSite");
            // The asset's raw bytes are decoded as ASCII to form the address passed to OpenURL.
            string Url = Encoding.ASCII.GetString(URLFile.bytes);
            Application.OpenURL(Url);
        }

        public async void OnClickTeamsOfUser()
        {
            TextAsset URLFile = await ResourceLoader.Load<TextAsset>("TermsOfService");
            string Url = Encoding.ASCII.GetString(URLFile.bytes);
            Application.OpenURL(Url);
        }

        public void OnClickGoTitle()
        {
            Messenger.Publish(new SceneOperationRequest(Constants.SCENE_TITLE, SceneOperation.Move));
        }
        
    }
}
