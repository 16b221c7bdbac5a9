/*
 * Extends the time-count player for interval timers. On enable it starts registration and at once
 * plays a randomly numbered interval-start voice. Each time the truncated timer value changes, it
 * plays a warning sound effect when the value is at or below a threshold, and a randomly numbered
 * end voice when the value equals a set time. Plain numbers are not announced, because the
 * overridden Regist replaces the base reaction.
 */
using System.Collections;
using Pelraro.Counter;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UniRx;
using UnityEngine;

namespace Pelraro.Sound
{
    public class IntervalTimerSoundPlayer : TimeCountSoundPlayer
    {

        [SerializeField]
        private int SEPlayTime = 5;
        [SerializeField]
        private string SEFilename;

        [SerializeField]
        private string IntervalStartVoicePrefix = "encourage_interval_start";
        [SerializeField]
        private int IntervalStartVoicePrefixMinNum = 1;
        [SerializeField]
        private int IntervalStartVoicePrefixMaxNum = 5;

        [SerializeField]
        private int VoicePlayTime = 10;
        [SerializeField]
        private int PlayTimeVoicePostfixMinNum = 1;
        [SerializeField]
        private int PlayTimeVoicePostfixMaxNum = 5;
        [SerializeField]
        private string PlayTimeVoicePrefix = "encourage_interval_end";

        private void OnEnable()
        {
            StartCoroutine( Regist() );

            Messenger.Publish( SoundManagementRequest.CreateVoiceRequest(
                RandomVoice( IntervalStartVoicePrefixMinNum, IntervalStartVoicePrefixMaxNum, IntervalStartVoicePrefix )
            ) );
        }

        protected override IEnumerator Regist()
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

            // Seeding with the counter's initial value keeps that value silent; only later
            // whole-number changes can play sounds.
            NowCouunt = Counter.InitializeCount;
            Counter.CountObserver
                .TakeUntilDisable( this )
                .Subscribe( time => {
                    if ( (int)time != NowCouunt ) {
                        NowCouunt = (int)time;

                        //カウントが少なくなった時に鳴らす音
                        if ( NowCouunt <= SEPlayTime ) {
                            Messenger.Publish( SoundManagementRequest.CreateSERequest( SEFilename ) );
                        }

                        //指定時間になったら鳴らす音声
                        if ( NowCouunt == VoicePlayTime ) {
                            Messenger.Publish( SoundManagementRequest.CreateVoiceRequest(
                                RandomVoice( PlayTimeVoicePostfixMinNum, PlayTimeVoicePostfixMaxNum, PlayTimeVoicePrefix )
                                ) );
                        }
                    }
                } )
                .AddTo( this );
        }

        private string RandomVoice( int min, int max, string prefix )
        {
            // Random.Range's int overload excludes its upper bound, hence max + 1; the defaults 1
            // and 5 give a suffix from 1 to 5, as in "encourage_interval_start3".
            int randomNum = UnityEngine.Random.Range( min, max + 1 );

            return prefix + randomNum;
        }
    }
}
