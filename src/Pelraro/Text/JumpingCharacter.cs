/*
 * Sets the label to "1000" and plays one jump per character, advancing each tween's time position
 * by the character's index.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using CharTween;

namespace Pelraro.Text
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class JumpingCharacter : MonoBehaviour
    {
        void Start()
        {
            var textTmp = GetComponent<TextMeshProUGUI>();
            textTmp.text = "1000";

            var charTweener = textTmp.GetCharTweener();
            for (int i = 0; i < charTweener.CharacterCount; i++)
            {
                var jump = charTweener.DOJump(i, Vector3.zero, 20f, 1, 0.7f, true).SetEase(Ease.Linear).SetLoops(1);
                // With the 4 characters, the positions are 0, 1/3, 2/3 and 1.
                var position = Mathf.Lerp(0, 1, i / (float)(charTweener.CharacterCount - 1));
                jump.fullPosition = position;
            }
        }
    }
}
