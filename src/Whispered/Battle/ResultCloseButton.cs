/*
 * Closing the battle result publishes one scene request. That request moves to the top scene and
 * adds the menu and status scenes on top of it.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.UI;

namespace Whispered.Battle
{
    public class ResultCloseButton : MonoBehaviour
    {

        public void OnClickClose()
        {
            // Dictionary.Add throws on a repeated key, so each scene constant appears once.
            var AddDic = new Dictionary<string, SceneOperation>();
            AddDic.Add(Constants.SCENE_TOP, SceneOperation.Move);
            AddDic.Add(Constants.SCENE_MENU, SceneOperation.Add);
            AddDic.Add(Constants.SCENE_STATUS, SceneOperation.Add);

            var request = SceneOperationRequest.CreateSceneRequest(AddDic);

            Messenger.Publish(request);
        }
    }
}
