/*
 * Base for components that raise an integer count and report when it passes an end value. A
 * published, hot sequence polls Count each frame and emits it as a float until it exceeds
 * EndCount, then sends a CountCompleteRequest. OnEnable resets Count to InitializeCount and
 * connects the sequence, and OnDisable disposes that connection and drops the sequence, so the
 * next enable builds and connects a fresh one. Subclasses only change Count.Value, and
 * CountObserver hands out the shared sequence.
 */
using System;
using DG.Tweening;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Pelraro.Counter
{
    public abstract class AbstractCounter : MonoBehaviour, ICounter
    {
        [SerializeField, Tooltip("カウントの初期値")]
        protected int _initializeCount = 0;

        [SerializeField, Tooltip("カウントの終了値")]
        protected int _endCount = 60;
        
        protected ReactiveProperty<int> Count { get; set; } = new ReactiveProperty<int>(0);
        protected IConnectableObservable<float> _countObserver;

        protected IDisposable Disposer { get; set; } = null;

        /// <summary> カウントの初期値 </summary>
        public int InitializeCount { get => _initializeCount; set => _initializeCount = value; }

        /// <summary> カウントの終了値 </summary>
        public int EndCount { get => _endCount; set => _endCount = value; }

        /// <summary> カウント値を流すObservable </summary>
        public virtual IObservable<float> CountObserver
        {
            get
            {
                if (_countObserver == null)
                {
                    // Built lazily so callers that read this before Awake still get a sequence;
                    // Publish lets every subscriber share one polling source.
                    _countObserver = Initialize().Publish();
                }
                
                // stateをバラ撒いてる流れなので、PublishしてAsObservableで返す
                return _countObserver.AsObservable();
            }
            
        }

        protected virtual void Awake()
        {
            if (_countObserver == null)
            {
                _countObserver = Initialize().Publish();
            }
        }
        
        protected virtual void OnEnable()
        {
            // 初期化
            Count.Value = InitializeCount;
            if (_countObserver == null)
            {
                _countObserver = Initialize().Publish();
            }

            // AddTo ties the connection to this object, so it is also disposed when the object is
            // destroyed.
            Disposer = _countObserver.Connect().AddTo(this);
        }

        protected void OnDisable()
        {
            if (Disposer != null)
            {
                Disposer.Dispose();
            }
            
            // Cleared so the next OnEnable builds and connects a new sequence.
            _countObserver = null;
        }
        
        /// <summary>
        /// カウント値を監視し、終了値を超えたら完了通知を送る
        /// </summary>
        protected virtual IObservable<float> Initialize()
        {
            // TakeWhile reads EndCount on each value, so SetEndCount affects a running count. With
            // EndCount 60, values 0 to 60 pass, and 61 completes the stream without being emitted
            // and triggers PublishCountComplete.
            return Count.ObserveEveryValueChanged(x => (float)x.Value)
                .TakeWhile(x => x <= EndCount)
                .DoOnCompleted(PublishCountComplete);
        }

        /// <summary>
        /// カウント最大値を引数で更新する
        /// </summary>
        public void SetEndCount(int count)
        {
            EndCount = count;
        }
        
        /// <summary>
        /// カウント初期値を引数で更新する
        /// </summary>
        public void SetStartCount(int count)
        {
            InitializeCount = count;
        }

        /// <summary> カウントが終わった通知を送信する </summary>
        protected static void PublishCountComplete()
        {
            Messenger.Publish(new CountCompleteRequest());
        }

    }
}
