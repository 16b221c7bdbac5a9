/*
 * Stores the player's sit-up choices (interval, sets, reps per set and detection method) with
 * defaults of 30, 3, 20 and 0, along with fixed limits and display values. The constructor's Load
 * and Save both use the name "SitUpSetting", built from TrainingName.
 */
using States.Training;
using UniRx;
using UnityEngine;

namespace Whispered.Model.Master.Training
{
    public class SitUpSetting : AbstractModel, ITrainingSetting
    {
        public string TrainingName { get; private set; } = "SitUp";

        [SerializeField]
        public int Interval { get; set; } = 30;
        [SerializeField]
        public int Set { get; set; } = 3;
        [SerializeField]
        public int Rep { get; set; } = 20;
        [SerializeField]
        public int DetectionMethod { get; set; } = 0;

        /// <summary>
        /// These start at their type defaults (null and 0), independent of the plain properties'
        /// values.
        /// </summary>
        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveInterval { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveDetectionMethod { get; } = new ReactiveProperty<int>();

        /// <summary>
        /// Allows three methods: JSON, key-down and mouse-down.
        /// </summary>
        public int[] ValidDetectionMethod { get; } = new int[]{ 
            (int)TrainingDetectionMethod.JSON,
            (int)TrainingDetectionMethod.KEY_DOWN,
            (int)TrainingDetectionMethod.MOUSE_DOWN 
        };

        public float TimeScale { get; } = 0.4f;

        public int LectureSpriteNum { get; } = 3;

        /// <summary>
        /// The Set and Rep setters do not clamp values to these bounds of 5 and 40.
        /// </summary>
        public int MaxSet { get; } = 5;

        public int MaxRep { get; } = 40;

        public SitUpSetting() {
            Load(TrainingName + "Setting");
        }

        public void Save() {
            SaveForFile(TrainingName + "Setting");
        }
    }
}
