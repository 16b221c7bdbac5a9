/*
 * Speaks a TimeCounter's value aloud. On enable, a coroutine waits for the counter and its
 * observable, records the initial count and subscribes. Until disabled, it publishes a voice
 * request named after each new whole-number value. The members are protected and Regist is virtual
 * so subclasses can replace the reaction to each change.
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
    /// タイムカウンタと連携し経過時間の音声(22とか)を鳴らす
    /// </summary>
    public class TimeCountSoundPlayer : MonoBehaviour
    {
        [SerializeField, Tooltip( "カウンターコンポーネント" )]
        protected TimeCounter Counter = null;

        protected int NowCouunt = -1;

        private void OnEnable()
        {
            StartCoroutine( Regist() );
        }

        protected virtual IEnumerator Regist()
        {
            if ( Counter == null ) {
                Counter = GetComponent<TimeCounter>();

                while ( Counter == null )
                    yield return null;
            }

            //登録までループ
            while ( Counter.CountObserver == null ) {

                yield return null;
            }

            // Seeding with InitializeCount keeps the starting value silent; starting at 30, the
            // stream 30.0, 29.6, 29.0 gives one request, "29".
            NowCouunt = Counter.InitializeCount;
            Counter.CountObserver
                .TakeUntilDisable( this )
                .Subscribe( async time => {
                    if ( (int)time != NowCouunt ) {
                        NowCouunt = (int)time;

                        Messenger.Publish( SoundManagementRequest.CreateVoiceRequest(
                                NowCouunt.ToString() ) );
                    }
                } )
                .AddTo( this );
        }
    }
}
