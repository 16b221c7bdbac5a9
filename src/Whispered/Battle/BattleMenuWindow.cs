/*
 * Battle menu popup: closing destroys its own GameObject, and giving up publishes one scene
 * request that moves to the top scene and adds the menu and status scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;

namespace Whispered.Battle
{
    public class BattleMenuWindow : MonoBehaviour
    {
        public void OnClickClose()
        {
            Destroy(this.gameObject);
        }
        public void OnClickGiveUp()
        {
            var seqHolder = new Dictionary<string,SceneOperation>();
            seqHolder.Add(Constants.SCENE_TOP,SceneOperation.Move);
            seqHolder.Add(Constants.SCENE_MENU,SceneOperation.Add);
            seqHolder.Add(Constants.SCENE_STATUS,SceneOperation.Add);
            SceneOperationRequest req = SceneOperationRequest.CreateSceneRequest(seqHolder);

            Messenger.Publish(req);
        }

    }
}
