/*
 * Training settings where interval, set, rep and detection method each appear both as a plain
 * settable value and as a ReactiveProperty for observers, alongside fixed maximums, the valid
 * detection methods, time scale and lecture sprite count.
 */
using Pelraro.Messaging.Request;
using Pelraro.Sound;
using UnityEngine;
using UniRx;

namespace Whispered.Model
{
    /// <summary>
    /// トレーニング設定の情報を保持するモデルのインターフェース
    /// </summary>
    public interface ITrainingSetting : IModel
    {
        string TrainingName { get; }
        ReactiveProperty<string> ReactiveTrainingName { get; }

        [SerializeField]
        int Interval { get; set; }
        ReactiveProperty<int> ReactiveInterval { get; }

        [SerializeField]
        int Set { get; set; }
        ReactiveProperty<int> ReactiveSet { get; }

        [SerializeField]
        int Rep { get; set; }
        ReactiveProperty<int> ReactiveRep { get; }

        [SerializeField]
        int DetectionMethod { get; set; }
        ReactiveProperty<int> ReactiveDetectionMethod { get; }

        /// <summary>
        /// The detection method values this training allows.
        /// </summary>
        int[] ValidDetectionMethod { get; }
        float TimeScale { get; }
        int LectureSpriteNum { get; }

        int MaxSet { get; }
        int MaxRep { get; }

        void Save();
    }
}
