/*
 * Writes a word into the TextMeshPro text and gives every character an endless circular move and a
 * yellow color yoyo, with both tweens offset by the character's index.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

namespace CharTween.Examples {
    [RequireComponent(typeof(TMP_Text))]
    public class CharTweenExampleSimple : MonoBehaviour {
        void Start() {
            var textTmp = GetComponent<TMP_Text>();
            textTmp.text = "DETERMINATION";

            var charTweener = textTmp.GetCharTweener();
            
            for (int i = 0; i < charTweener.CharacterCount; i++) {
                var move  = charTweener.DOCircle(i, 0.05f, 0.5f, 8, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
                var color = charTweener.DOColor(i, Color.yellow, 0.5f).SetLoops(-1, LoopType.Yoyo);

                // Offsets grow evenly from 0 to 1: with the 13 characters here, character 6 gets 6
                // / 12 = 0.5.
                var position = Mathf.Lerp(0, 1, i / (float) (charTweener.CharacterCount - 1));
                move.fullPosition = position;
                color.fullPosition = position;
            }
        }
    }
}
