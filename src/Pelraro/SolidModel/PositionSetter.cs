/*
 * Moves this object to the world position carried by each figure position change request,
 * subscribing at Start and unsubscribing when the component is destroyed.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UniRx;
using UnityEngine;

namespace Pelraro.SolidModel
{
    public class PositionSetter : MonoBehaviour
    {
        private void Start()
        {
            Messenger.Subscribe<FigurePositionChangeRequest>( SetPosition )
                .AddTo( this );
        }

        //ワールド座標で指定
        private void SetPosition( FigurePositionChangeRequest req )
        {
            // The request is not checked against any name, so every PositionSetter applies it
            // alike.
            this.transform.position = req.Positon;
        }
    }
}
