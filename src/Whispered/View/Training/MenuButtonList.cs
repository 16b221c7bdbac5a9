/*
 * Turns a menu button key into a scene change request and publishes it through the messenger;
 * null, empty or unrecognised keys publish nothing.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.UI;
using System.Collections.Generic;
using Whispered.Battle;
namespace Whispered.View.Training
{
    public class MenuButtonList : StringArgButtonList
    {
        protected override void OnClick(string key)
        {
            
            if (string.IsNullOrEmpty(key)) return;
            // Maps scene names to operations; a request is built from it only when the switch
            // recognises the key.
            Dictionary<string, SceneOperation> sceneOperationDictionary = new Dictionary<string, SceneOperation>();
            switch(key)
            {
                case Constants.SCENE_TRAINING_SELECT:
                    // Training select and config move to their scene and also add the go-home
                    // scene on top of it, which the battle case does not.
                    sceneOperationDictionary.Add(key,SceneOperation.Move);
                    sceneOperationDictionary.Add(Constants.SCENE_GO_HOME, SceneOperation.Add);
                    break;
                case Constants.SCENE_BATTLE:
                    BattleCharacterHolder.Instance.SetEnemy("HorkeukamuiStatus");
                    BattleCharacterHolder.Instance.SetMyCharacter();
                    sceneOperationDictionary.Add(key, SceneOperation.Move);
                    break;
                case Constants.SCENE_CONFIG:
                    sceneOperationDictionary.Add(key, SceneOperation.Move);
                    sceneOperationDictionary.Add(Constants.SCENE_GO_HOME, SceneOperation.Add);
                    break;
                default: return;
            }

            SceneOperationRequest request = SceneOperationRequest.CreateSceneRequest(sceneOperationDictionary);
            Messenger.Publish(request);
        }
    }
}
