/*
 * Listens to a CollideScreenEdgeCounter's count stream and publishes a voice request named after
 * the whole number each time that number changes.
 */
using Pelraro.Counter;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Pelraro.Sound
{
    /// <summary>
    /// Collide側から発行される数値を読み上げる
    /// </summary>
    public class CollideCountSoundPlayer : MonoBehaviour
    {

         [SerializeField, Tooltip("カウンターコンポーネント")] CollideScreenEdgeCounter Counter = default;

        int NowCouunt = -1;

        void OnEnable()
        {
            StartCoroutine(Regist());
        }
        protected virtual IEnumerator Regist()
        {
            if (!Counter)
            {
                Counter = GetComponent<CollideScreenEdgeCounter>();
                while (Counter == null) yield return null;
            }
            while (Counter.CountObserver == null) yield return null;

            // Starting at 0 means the first number voiced is 1: counts 0.4, 0.9 and 1.2 truncate
            // to 0, 0 and 1, so only "1" is published.
            NowCouunt = 0;
            // TakeUntilDisable ends this subscription on disable, and OnEnable starts Regist again
            // to resubscribe.
            Counter.CountObserver.TakeUntilDisable(this).Subscribe(async count=>
            {
                if ((int)count != NowCouunt)
                {
                    NowCouunt = (int)count;
                    Messenger.Publish(SoundManagementRequest.CreateVoiceRequest(NowCouunt.ToString()));
                }
            }).AddTo(this);
        }
    }
}
