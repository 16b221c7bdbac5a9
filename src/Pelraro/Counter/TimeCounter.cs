/*
 * Drives a counter from the start count toward the end count, stepping once per frame by
 * Time.deltaTime times TimeScale and calling PublishCountComplete when the stream completes.
 * Initialize builds the per-frame stream. OnEnable resets the count, wraps that stream with
 * Publish once and connects it on every enable. All subscribers of the connectable therefore share
 * one running count, and its side effects run once per frame. The count state lives in protected
 * properties that subclasses such as IntervalTimeCounter reuse.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using System;
using UniRx;
using UnityEngine;

namespace Pelraro.Counter
{
    public class TimeCounter : AbstractCounter
    {
        [SerializeField, Tooltip("時間間隔[s]　FPSが低い場合は小数点以下は指定してはいけない")]
        protected float TimeScale = 1;

        protected bool IsCountUp { get; set; } = false;

        protected float NowCountedTime { get; set; } = 0;

        protected bool IsOverEndCount { get; set; } = false;

        protected override void OnEnable()
        {
            // Resetting here makes a re-enabled component start from the initial count and clamp
            // again at the end.
            IsOverEndCount = false;
            NowCountedTime = InitializeCount;
            if (_countObserver == null)
            {
                // The stream is built only once, and later enables reconnect the same published
                // stream. AddTo ties the connection's disposal to this component.
                _countObserver = Initialize().Publish();
            }
            Disposer = _countObserver.Connect().AddTo(this);
        }

        protected override IObservable<float> Initialize()
        {
            IsCountUp = _initializeCount <= _endCount;
            NowCountedTime = InitializeCount;
            return Observable.IntervalFrame(1)
                            .Select(x =>
                            {
                                if (TimeManager.Instance.IsPause)
                                {
                                    return NowCountedTime;
                                }

                                if (IsCountUp)
                                {
                                    // Example: TimeScale 2 at a 0.02 s frame adds 0.04 per frame,
                                    // so counting from 0 to 3 takes 75 frames.
                                    NowCountedTime += Time.deltaTime * TimeScale;
                                    if (NowCountedTime > EndCount && !IsOverEndCount)
                                    {
                                        IsOverEndCount = true;
                                        NowCountedTime = EndCount;
                                    }
                                }
                                else
                                {
                                    NowCountedTime -= Time.deltaTime * TimeScale;
                                    if (NowCountedTime < EndCount && !IsOverEndCount)
                                    {
                                        IsOverEndCount = true;
                                        NowCountedTime = EndCount;
                                    }
                                }

                                return NowCountedTime;
                            })
                            .TakeWhile(x => IsCountUp ? x <= _endCount : x >= _endCount)
                            .DoOnCompleted(PublishCountComplete);
        }
        /// <summary>
        /// TimeScale is read on every frame of the stream, so a new value applies from the next
        /// frame.
        /// </summary>
        public void SetTimeScale(float timeScale)
        {
            TimeScale = timeScale;
        }
    }
}
