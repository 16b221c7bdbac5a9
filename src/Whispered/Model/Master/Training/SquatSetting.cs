/*
 * Stores the player's squat choices (interval, sets, reps per set and detection method) with
 * defaults of 30, 3, 20 and 0, along with fixed limits and display values. The constructor loads
 * and Save writes under the name "SquatSetting", so both refer to one stored setting.
 */
using States.Training;
using UniRx;
using UnityEngine;

namespace Whispered.Model.Master.Training
{
    public class SquatSetting : AbstractModel, ITrainingSetting
    {
        public string TrainingName { get; private set; } = "Squat";

        [SerializeField]
        public int Interval { get; set; } = 30;
        [SerializeField]
        public int Set { get; set; } = 3;
        [SerializeField]
        public int Rep { get; set; } = 20;
        [SerializeField]
        public int DetectionMethod { get; set; } = 0;

        /// <summary>
        /// These begin at null and 0 rather than mirroring Interval, Set, Rep or DetectionMethod.
        /// </summary>
        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveInterval { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();        
        public ReactiveProperty<int> ReactiveDetectionMethod { get; } = new ReactiveProperty<int>();
        public int[] ValidDetectionMethod { get; } = new int[]{ 
            (int)TrainingDetectionMethod.JSON,
            (int)TrainingDetectionMethod.KEY_DOWN,
            (int)TrainingDetectionMethod.MOUSE_DOWN 
        };

        public float TimeScale { get; } = 0.4f;

        /// <summary>
        /// Five lecture sprites, more than SitUp's three or BackExtension's two.
        /// </summary>
        public int LectureSpriteNum { get; } = 5;

        /// <summary>
        /// The Set and Rep setters accept values above these limits without changing them.
        /// </summary>
        public int MaxSet { get; } = 5;

        public int MaxRep { get; } = 40;

        public SquatSetting() {
            Load(TrainingName + "Setting");
        }

        public void Save() {
            SaveForFile(TrainingName + "Setting");
        }
    }
}
