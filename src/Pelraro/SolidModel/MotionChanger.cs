/*
 * Fires Animator triggers for a figure. On awake it finds the Animator if none is assigned and
 * fires an optional first trigger. It then listens on the messenger for motion change requests and
 * fires the requested trigger only when the request names this GameObject.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Pelraro.SolidModel
{
    public class MotionChanger : MonoBehaviour
    {
        [SerializeField, Tooltip("アニメーター")]
        private Animator animator = null;

        [SerializeField]
        private string Trigger = "";

        private async void Awake()
        {
            //アニメーターがアタッチされていなければ取得する
            if ( animator == null ) {
                animator = GetComponent<Animator>();
                //取得に失敗していた時は終了
                if ( animator == null )
                    return;
            }

            // トリガーが指定されていれば実行する
            if ( !string.IsNullOrEmpty( Trigger ) ) {
                animator.SetTrigger( Trigger );
            }

            RegistMessageBroker();
        }

        private void RegistMessageBroker()
        {
            var subscriber = Messenger.Receive<FigureMotionChangeRequest>();

            // AddTo ties the subscription to this component, so it is disposed when the component
            // is destroyed.
            subscriber
                .Subscribe( ChangeMotion )
                .AddTo( this );
        }

        private void ChangeMotion( FigureMotionChangeRequest req )
        {
            // Compared with the GameObject name, so several figures can share one channel; objects
            // with the same name all react.
            if ( req.RequestModelName != this.name )
                return;

            animator.SetTrigger( req.Trigger );
        }
    }
}
