/*
 * Loads an animator controller asset by name through the project's resource loader when the
 * component awakes, then assigns it to the Animator on the same object if both still exist.
 */
using UnityEngine;

namespace Pelraro.Animation
{
    /// <summary>
    /// Animatorのコントローラーをランタイムにセットするクラス
    /// </summary>
    public class AnimatorAttacher : MonoBehaviour
    {
        [SerializeField]
        private string animationControllerName;

        private Animator animator;

        private async void Awake()
        {
            //コントローラーの読み込み
            var controller = await Resource.ResourceLoader.Load<RuntimeAnimatorController>( animationControllerName );
            // The load is awaited, so the component may have been destroyed meanwhile; Unity's
            // overloaded null check catches that case and stops here.
            if ( this == null )
                return;

            //コントローラーのセット
            animator = GetComponent<Animator>();
            if ( animator == null )
                return;
            animator.runtimeAnimatorController = controller;
        }
    }
}
