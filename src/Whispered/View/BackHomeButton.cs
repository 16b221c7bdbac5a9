/*
 * Returns to the home screen. Enabling the button clears the loading overlay. A click publishes
 * one scene request that moves to the top scene and adds the menu and status scenes.
 */
using UnityEngine;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using System.Collections.Generic;

namespace Whispered.View
{
    public class BackHomeButton : MonoBehaviour
    {
        private void OnEnable()
        {
            LoadingWindowManager.Instance.UnsetLoadingWindow();
        }

        public void OnClickHomeButton()
        {
            // All three operations go into a single request, which is published once.
            Dictionary<string, SceneOperation> scs = new Dictionary<string, SceneOperation>();
            scs.Add(Constants.SCENE_MENU, SceneOperation.Add);
            scs.Add(Constants.SCENE_STATUS, SceneOperation.Add);
            scs.Add(Constants.SCENE_TOP, SceneOperation.Move);

            SceneOperationRequest sor = SceneOperationRequest.CreateSceneRequest(scs);

            Messenger.Publish<SceneOperationRequest>(sor);
        }
    }
}
