using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using UnityEngine.UI;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;

namespace Whispered.Battle
{
    public class TurnCharacterList : MonoBehaviour
    {
        [SerializeField]
        private Image ActiveCharacter; // 次の行動キャラクターを表示するImage

        void Start()
        {
            // With no target Image the subscription is never made.
            if(ActiveCharacter==null)return;
                // 次の行動キャラクターを表示
                BattleManager.Instance.ReactiveMovingCharacter
                .ObserveEveryValueChanged(a=>a.Value)
                .Subscribe(a=>{
                    // Null is skipped because the moving character can be unset before the battle
                    // starts.
                    if(a==null)return;
                    Sprite icon = BattleResourceManager.Instance.GetCharacterIcon(a);
                    if(ActiveCharacter == null)return;
                        ActiveCharacter.sprite = icon;
                }).AddTo(this);
        }
        void OnEnable()
        {
            // Shows the head of the queue on enable, once TurnGenerator has filled Turns; before
            // that, the subscription in Start shows the moving character.
            if(ActiveCharacter==null || TurnGenerator.Instance.Turns.Count==0)return;
            ActiveCharacter.sprite = BattleResourceManager.Instance.GetCharacterIcon(TurnGenerator.Instance.Turns[0].moveCharacter);
        }
    }
}
