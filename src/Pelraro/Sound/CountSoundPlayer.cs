/*
 * Announces counter values by voice. When enabled, it starts a coroutine that waits for an
 * ICounter and its observable, then subscribes. Until the component is disabled, it publishes a
 * voice request named after each new whole-number count.
 */
using System.Collections;
using Pelraro.Counter;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UniRx;
using UnityEngine;

namespace Pelraro.Sound
{
    /// <summary>
    /// カウンターと連携しカウンター値の音声(580とか)を鳴らす
    /// </summary>
    public class CountSoundPlayer : MonoBehaviour
    {
        [SerializeField, Tooltip( "カウンターコンポーネント" )]
        private ICounter Counter = null;

        private int NowCouunt = -1;

        private void OnEnable()
        {
            StartCoroutine( Regist() );
        }

        protected virtual IEnumerator Regist()
        {
            if ( Counter == null ) {
                Counter = GetComponent<ICounter>();

                while ( Counter == null )
                    yield return null;
            }

            
            //登録までループ
            while ( Counter.CountObserver == null ) {

                yield return null;
            }

            // Reset to zero, so a first emitted value of 0 stays silent while any other first
            // value is announced; counts 0, 0, 1 request only "1".
            NowCouunt = 0;

            // TakeUntilDisable ends the stream on disable, and the next OnEnable registers afresh,
            // so each enabled period holds one subscription.
            Counter.CountObserver
                .TakeUntilDisable( this )
                .Subscribe( async count => {
                    // The float count is truncated, so 2.1 and 2.7 both become 2 and changes
                    // within one whole number make no sound.
                    if ( (int)count != NowCouunt ) {
                        NowCouunt = (int)count;

                        Messenger.Publish( SoundManagementRequest.CreateVoiceRequest(
                            NowCouunt.ToString() ) );
                    }
                } )
                .AddTo( this );
        }
    }
}
