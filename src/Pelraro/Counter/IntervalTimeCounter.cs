/*
 * Counts a float from the start count toward the end count once per frame, adding or subtracting
 * the raw Time.deltaTime with no TimeScale factor. When the stream completes, it publishes an
 * IntervalCompleteRequest through Messenger. Only Initialize is overridden, so TimeCounter's
 * OnEnable still resets, caches and connects the stream.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using System;
using UniRx;
using UnityEngine;

namespace Pelraro.Counter
{
    public class IntervalTimeCounter : TimeCounter
    {
        protected override IObservable<float> Initialize()
        {
            // The direction is fixed here, and equal start and end counts count up.
            IsCountUp = _initializeCount <= _endCount;
            NowCountedTime = InitializeCount;
            return Observable.IntervalFrame(1)
                            .Select(x => {

                                // While paused, the current value is emitted again unchanged, so
                                // subscribers still get a value every frame.
                                if (TimeManager.Instance.IsPause)
                                {
                                    return NowCountedTime;
                                }

                                if (IsCountUp)
                                {
                                    NowCountedTime += Time.deltaTime;
                                    // The first overshoot is clamped to EndCount and emitted.
                                    // After that, IsOverEndCount blocks clamping, so the next
                                    // frame moves past the end and the TakeWhile check ends the
                                    // stream.
                                    if (NowCountedTime > EndCount && !IsOverEndCount)
                                    {
                                        IsOverEndCount = true;
                                        NowCountedTime = EndCount;
                                    }
                                }
                                else
                                {
                                    NowCountedTime -= Time.deltaTime;
                                    if (NowCountedTime < EndCount && !IsOverEndCount)
                                    {
                                        IsOverEndCount = true;
                                        NowCountedTime = EndCount;
                                    }
                                }

                                return NowCountedTime;
                            })
                            .TakeWhile(x => IsCountUp ? x <= _endCount : x >= _endCount)
                            .DoOnCompleted(PublishIntervalComplete);
        }

        private static void PublishIntervalComplete()
        {
            Messenger.Publish(new IntervalCompleteRequest());
        }
    }
}
