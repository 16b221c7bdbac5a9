/*
 * Unity component that shows one side's character: name, foreground sprite, HP and CP bars with
 * text, and a damage popup. The side is chosen once in Awake from BattleCharacterHolder by
 * isEnemy, so the holder must be filled before this object wakes, and BattleResourceManager must
 * be initialized before OnEnable for the sprite to exist. OnEnable draws full HP and zero CP, then
 * follows ReactiveHP and ReactiveCP.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using CharTween;

namespace Whispered.Battle
{
    public class BattleCharacterRender : MonoBehaviour
    {
        [SerializeField]
        private bool isEnemy = false;
        [SerializeField]
        private Image CharacterImage = null;
        [SerializeField]
        private TextMeshProUGUI HPText =null;
        [SerializeField]
        private TextMeshProUGUI CPText =null;
        [SerializeField]
        private Slider HPBar =null;
        [SerializeField]
        private Slider CPBar =null;
        [SerializeField]
        private TextMeshProUGUI DamageText =null;
        [SerializeField]
        private TextMeshProUGUI CharacterName =null;
        private BattleCharacter character = null;

        #region Method
        void Awake()
        {
            //どちらのキャラかを取得
            character = isEnemy?BattleCharacterHolder.Instance.Enemy : BattleCharacterHolder.Instance.Me;
        }
        void OnEnable(){
            HPBar.maxValue = character.MaxHP;
            HPBar.minValue = 0;
            //初期状態の描画
            HPBarReDraw(character.MaxHP);
            // The CP bar is fixed at 0..100, the same range that AddCP keeps.
            CPBar.maxValue = 100;
            CPBar.minValue = 0;
            //初期状態の描画
            CPBarReDraw(0);
            CharacterName.text = character.Name;
            CharacterImage.sprite = BattleResourceManager.Instance.GetCharacterFg(character);
            // These subscriptions end when this object is disabled, and each enable makes them again.
            character.ReactiveHP.ObserveEveryValueChanged(t=>t.Value).TakeUntilDisable(this).Subscribe(HPBarReDraw);
            character.ReactiveCP.ObserveEveryValueChanged(t=>t.Value).TakeUntilDisable(this).Subscribe(CPBarReDraw);
        }

        void HPBarReDraw(int value){
            // MaxHP is read on every redraw, so the text follows a later MaxHP change, but the
            // slider's maxValue stays at the value set in OnEnable.
            HPText.text= string.Format("{0}/{1}",value,character.MaxHP);
            HPBar.value = value;
        }

        void CPBarReDraw(int value){
            CPText.text = string.Format("{0}%",value);
            CPBar.value = value;
        }
        //ダメージを表示
        public IEnumerator PopUpDamageText(int value){
            DamageText.text = value.ToString();
            //表示テキスト
            var tweener = DamageText.GetCharTweener();
            for (var index = 0; index < tweener.CharacterCount; index++)
            {
                // Each character of the number gets its own short jump tween.
                var sequence = tweener.DOJumpAnchorPos(index, Vector2.one, 20, 1 , 0.4F)
                    .SetEase(Ease.Linear)
                    .SetLoops(1);
                var t = (float) index / tweener.CharacterCount;
                // Each tween is advanced by index divided by the count, e.g. 0, 1/3 and 2/3 for a
                // three-digit number, so the characters move out of step in a wave.
                sequence.fullPosition = Mathf.Lerp(0, 1, t);
            }
            yield return new WaitForSeconds(1);
            // After one second the char tweener is destroyed and the text is cleared, so the next
            // popup starts from empty text.
            Destroy(tweener);
            DamageText.text = "";
        }

        #endregion
    }
}
