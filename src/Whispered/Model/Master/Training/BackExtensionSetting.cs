/*
 * Stores the player's back extension choices (interval, sets, reps per set and detection method),
 * along with fixed limits and display values. The constructor loads and Save writes under one
 * name, TrainingName + "Setting", which is "BackExtensionSetting".
 */
using States.Training;
using UniRx;
using UnityEngine;

namespace Whispered.Model.Master.Training
{
    public class BackExtensionSetting : AbstractModel, ITrainingSetting
    {
        public string TrainingName { get; private set; } = "BackExtension";

        [SerializeField]
        public int Interval { get; set; } = 30;
        [SerializeField]
        public int Set { get; set; } = 3;
        [SerializeField]
        public int Rep { get; set; } = 20;
        [SerializeField]
        public int DetectionMethod { get; set; } = 0;

        /// <summary>
        /// These reactive properties start at their type defaults (null and 0), not at the values
        /// of the plain properties above.
        /// </summary>
        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveInterval { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveDetectionMethod { get; } = new ReactiveProperty<int>();

        /// <summary>
        /// Accepts JSON and mouse-down detection only, while SitUp and Squat also allow key-down.
        /// </summary>
        public int[] ValidDetectionMethod { get; } = new int[]{ 
            (int)TrainingDetectionMethod.JSON,
            (int)TrainingDetectionMethod.MOUSE_DOWN 
        };

        public float TimeScale { get; } = 0.4f;

        public int LectureSpriteNum { get; } = 2;

        /// <summary>
        /// The limits of 5 sets and 40 reps are only exposed here; the Set and Rep setters do not
        /// clamp values to them.
        /// </summary>
        public int MaxSet { get; } = 5;

        public int MaxRep { get; } = 40;

        public BackExtensionSetting() {
            Load(TrainingName + "Setting");
        }

        public void Save() {
            SaveForFile(TrainingName + "Setting");
        }
    }
}
