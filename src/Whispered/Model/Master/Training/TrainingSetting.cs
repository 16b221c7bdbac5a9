/*
 * Defines one settings model per exercise. Each stores Interval, Set, Rep and DetectionMethod in a
 * file named after its TrainingName plus "Setting", such as "PushUpSetting". The constructor loads
 * that file, which overwrites the initializer defaults only for keys that are present, and Save
 * writes the four tagged properties back. The remaining getter-only members are fixed per class:
 * accepted detection methods, time scale, lecture sprite count, and upper limits for sets and
 * reps. The Reactive* properties carry no SerializeField, so neither loading nor saving touches
 * them.
 */
using States.Training;
using UniRx;
using Cysharp.Threading.Tasks;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using UnityEngine;

namespace Whispered.Model.Master.Training
{
    /// <summary>
    /// Defaults are Set 3, Rep 60, Interval 30 and DetectionMethod 2, with limits of 5 sets and 300
    /// reps.
    /// </summary>
    public class ReversePlanckSetting : AbstractModel, ITrainingSetting
    {

        /// <summary>
        /// It is not tagged SerializeField, so it is never written to the file. Because it is
        /// initialized before the constructor body runs, it is already set when the constructor
        /// builds the file name.
        /// </summary>
        public string TrainingName { get; private set; } = "ReversePlanck";

        #region SerializeField
        /// <summary>
        /// A value read from the file replaces this default; a file without this key leaves it at
        /// 30.
        /// </summary>
        [SerializeField]
        public int Interval { get; set; } = 30;
        [SerializeField]
        public int Set { get; set; } = 3;
        [SerializeField]
        public int Rep { get; set; } = 60;
        [SerializeField]
        public int DetectionMethod { get; set; } = 2;

        /// <summary>
        /// These start with default values; Load and Save skip them because they are untagged.
        /// </summary>
        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveInterval { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveDetectionMethod { get; } = new ReactiveProperty<int>();

        #endregion
        /// <summary>
        /// The detection method values this exercise accepts; DetectionMethod defaults to one of them.
        /// </summary>
        public int[] ValidDetectionMethod { get; } = { (int)TrainingDetectionMethod.MOUSE_DOWN };

        /// <summary>
        /// Getter-only and untagged, so no file can change these values.
        /// </summary>
        public float TimeScale { get; } = 1f;
        public int LectureSpriteNum { get; } = 2;
        public int MaxSet { get; } = 5;
        public int MaxRep { get; } = 300;

        /// <summary>
        /// Load runs after all property initializers. It reads "ReversePlanckSetting" and, if that
        /// file is missing or empty, keeps Interval 30, Set 3, Rep 60 and DetectionMethod 2.
        /// </summary>
        public ReversePlanckSetting()
        {
            Load(TrainingName + "Setting");
        }


        /// <summary>
        /// Writes every tagged property as a string, for example
        /// {"Interval":"30","Set":"3","Rep":"60","DetectionMethod":"2"}.
        /// </summary>
        public void Save()
        {
            SaveForFile(TrainingName + "Setting");
        }

    }

    /// <summary>
    /// Differs from the ReversePlanck defaults: 20 reps, DetectionMethod 0, two accepted detection
    /// methods, time scale 0.4, four lecture sprites and a rep limit of 40.
    /// </summary>
    public class RangSetting : AbstractModel, ITrainingSetting
    {
        public string TrainingName { get; private set; } = "Rang";

        #region SerializeField
        [SerializeField]
        public int Interval { get; set; } = 30;
        [SerializeField]
        public int Set { get; set; } = 3;
        [SerializeField]
        public int Rep { get; set; } = 20;
        [SerializeField]
        public int DetectionMethod { get; set; } = 0;

        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveInterval { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveDetectionMethod { get; } = new ReactiveProperty<int>();

        #endregion
        /// <summary>
        /// Lists both JSON and MOUSE_DOWN, so this exercise accepts either method.
        /// </summary>
        public int[] ValidDetectionMethod { get; } = { (int)TrainingDetectionMethod.JSON, (int)TrainingDetectionMethod.MOUSE_DOWN };

        public float TimeScale { get; } = 0.4f;
        public int LectureSpriteNum { get; } = 4;
        public int MaxSet { get; } = 5;
        public int MaxRep { get; } = 40;

        /// <summary>
        /// Reads the file "RangSetting".
        /// </summary>
        public RangSetting()
        {
            Load(TrainingName + "Setting");
        }


        public void Save()
        {
            SaveForFile(TrainingName + "Setting");
        }
    }


    /// <summary>
    /// Same values as ReversePlanckSetting; only the name and the file "FrontBridgeSetting" differ.
    /// </summary>
    public class FrontBridgeSetting : AbstractModel, ITrainingSetting
    {

        public string TrainingName { get; private set; } = "FrontBridge";

        #region SerializeField
        [SerializeField]
        public int Interval { get; set; } = 30;
        [SerializeField]
        public int Set { get; set; } = 3;
        [SerializeField]
        public int Rep { get; set; } = 60;
        [SerializeField]
        public int DetectionMethod { get; set; } = 2;

        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveInterval { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveDetectionMethod { get; } = new ReactiveProperty<int>();

        #endregion
        public int[] ValidDetectionMethod { get; } = { (int)TrainingDetectionMethod.MOUSE_DOWN };

        public float TimeScale { get; } = 1f;
        public int LectureSpriteNum { get; } = 2;
        public int MaxSet { get; } = 5;
        public int MaxRep { get; } = 300;

        public FrontBridgeSetting()
        {
            Load(TrainingName + "Setting");
        }


        public void Save()
        {
            SaveForFile(TrainingName + "Setting");
        }
    }

    /// <summary>
    /// Same values as ReversePlanckSetting, stored in the file "SideElbowBridgeSetting".
    /// </summary>
    public class SideElbowBridgeSetting : AbstractModel, ITrainingSetting
    {
        public string TrainingName { get; private set; } = "SideElbowBridge";

        #region SerializeField
        [SerializeField]
        public int Interval { get; set; } = 30;
        [SerializeField]
        public int Set { get; set; } = 3;
        [SerializeField]
        public int Rep { get; set; } = 60;
        [SerializeField]
        public int DetectionMethod { get; set; } = 2;

        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveInterval { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveDetectionMethod { get; } = new ReactiveProperty<int>();

        #endregion
        public int[] ValidDetectionMethod { get; } = { (int)TrainingDetectionMethod.MOUSE_DOWN };

        public float TimeScale { get; } = 1f;
        public int LectureSpriteNum { get; } = 2;
        public int MaxSet { get; } = 5;
        public int MaxRep { get; } = 300;

        public SideElbowBridgeSetting()
        {
            Load(TrainingName + "Setting");
        }


        public void Save()
        {
            SaveForFile(TrainingName + "Setting");
        }
    }

    /// <summary>
    /// Same defaults and limits as RangSetting, except five lecture sprites instead of four.
    /// </summary>
    public class PushUpSetting : AbstractModel, ITrainingSetting
    {

        public string TrainingName { get; private set; } = "PushUp";

        #region SerializeField
        [SerializeField]
        public int Interval { get; set; } = 30;
        [SerializeField]
        public int Set { get; set; } = 3;
        [SerializeField]
        public int Rep { get; set; } = 20;
        [SerializeField]
        public int DetectionMethod { get; set; } = 0;

        public ReactiveProperty<string> ReactiveTrainingName { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<int> ReactiveInterval { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveSet { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveRep { get; } = new ReactiveProperty<int>();
        public ReactiveProperty<int> ReactiveDetectionMethod { get; } = new ReactiveProperty<int>();

        #endregion
        public int[] ValidDetectionMethod { get; } = { (int)TrainingDetectionMethod.JSON, (int)TrainingDetectionMethod.MOUSE_DOWN };

        public float TimeScale { get; } = 0.4f;
        public int LectureSpriteNum { get; } = 5;
        public int MaxSet { get; } = 5;
        public int MaxRep { get; } = 40;

        public PushUpSetting()
        {
            Load(TrainingName + "Setting");
        }


        public void Save()
        {
            SaveForFile(TrainingName + "Setting");
        }

    }
}
