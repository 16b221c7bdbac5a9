/*
 * Tracks a running training: the motion name, a completion flag and the player's settings for that
 * motion. The constructor requests the TrainingModel asynchronously and runs Initialize, which
 * clears the motion and the flag and subscribes so that any TrainingEndRequest sets IsCompleted to
 * true. Once SetTrainingMotion has named the motion, LoadPlayerSetting fetches the matching
 * settings model.
 */
using System;
using System.Threading.Tasks;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using UniRx;
using UnityEngine;
using Whispered.Model;
using Whispered.Pattern;

namespace Whispered.ViewModel.Training
{
    public class TrainingViewModel : ITrainingViewModel
    {
        /// <summary>
        /// These forward to PlayerSetting without a check, so read them only while
        /// IsLoadPlayerSetting is true.
        /// </summary>
        public int Interval => PlayerSetting.Interval;        
        public int Set => PlayerSetting.Set;
        public int CountPerSet => PlayerSetting.Rep;
        public int DetectionMethod => PlayerSetting.DetectionMethod;
        public float TimeScale => PlayerSetting.TimeScale;
        public int LectureSpriteNum  => PlayerSetting.LectureSpriteNum;
        public bool IsLoadPlayerSetting => PlayerSetting != null;
        public string TrainingMotion { get; private set; } = "";
        public ReactiveProperty<bool> IsCompleted { get; } = new ReactiveProperty<bool>(false);
        private ITrainingModel Model { get; set; } = null;
        private Whispered.Model.ITrainingSetting PlayerSetting { get; set; } = null;
        private ClassCatalog.MODEL ClassName { get; } = ClassCatalog.MODEL.TrainingModel;
        private IDisposable Disposable { get; set; } = null;
        public TrainingViewModel() {
            CreateModel(ClassCatalog.MODEL_CATALOG[ClassName]);
            Initialize();
        }

        private async void CreateModel(string className) {
            var response = await Messenger.InstanceRequest(new InstanceRequest(className, this));
            Model = (ITrainingModel)response.GetRequestObject(this);
        }
        public void SetTrainingMotion(string motion){
            TrainingMotion = motion;
        }

        public void SetTrainingComplete(){
            IsCompleted.Value = true;
        }
        private void Initialize() {
            // Dropping the old subscription first keeps Reset from stacking handlers for
            // TrainingEndRequest.
            if(Disposable != null){
                Disposable.Dispose();
                Disposable = null;
            }
            TrainingMotion = "";
            IsCompleted.Value = false;
            Disposable = Messenger.Subscribe<TrainingEndRequest>(a => SetTrainingComplete());
        }

        public void Reset()
        {
            // Model must have arrived from CreateModel, because it is used here without a null
            // check.
            Model.Reset();
            Initialize();
        }
        /// <summary>
        /// 現在のトレーニングに対応するプレイヤーセッティングを読み込む
        /// </summary>
        public async Task LoadPlayerSetting() {

            // With no motion set, this returns at once and leaves PlayerSetting as it was.
            if(string.IsNullOrEmpty(TrainingMotion)) return;
            //セッティングのモデル名を組み立てる
            string settingName = TrainingMotion + "Setting";

            // Example: TrainingMotion "Squat" gives "SquatSetting". The loop finds the MODEL
            // member of that name, maps it through MODEL_CATALOG to a class name and requests an
            // instance. When no member matches, PlayerSetting keeps its previous value, which is
            // null on first use.
            foreach(ClassCatalog.MODEL item in Enum.GetValues(typeof(ClassCatalog.MODEL))) {
                //モデル名を取得
                string name = Enum.GetName(typeof(ClassCatalog.MODEL), item);
                //その名前がセッティングのモデル名と同じかを判定
                if (name == settingName) {
                    var response = await Messenger.InstanceRequest(new InstanceRequest(ClassCatalog.MODEL_CATALOG[item], this));
                    PlayerSetting = (Whispered.Model.ITrainingSetting)response.GetRequestObject(this);
                    break;
                }
            }
        }
        ~TrainingViewModel(){
            if(Disposable != null){
                Disposable.Dispose();
                Disposable = null;
            }
        }
    }
}
