/*
 * Edits the set, rep, interval and detection-method settings for the exercise picked in a view
 * model. Awake obtains the view model through a Messenger instance request. Start then wires
 * per-frame observers: they copy the exercise, set and rep into the TrainingCharacterGrowth
 * singleton, load that exercise's setting model when the exercise changes, save the model after
 * any control changes, and show a guide while no exercise is picked. The loaded setting model is
 * the shared state: loading swaps it, and saving writes the current control values into it.
 */
using System;
using System.Collections.Generic;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using Pelraro.UI;
using UniRx;
using UnityEngine;
using Whispered.Model;
using Whispered.ViewModel.Training;

namespace Whispered.View
{
    public class TrainingConfigurator : MonoBehaviour
    {

        /// <summary>
        /// Chooses which entry of the view model catalog is requested.
        /// </summary>
        [SerializeField]
        ClassCatalog.VIEWMODEL ViewModelClassName;

        ITrainingSelectViewModel ViewModel { get; set; } = null;

        /// <summary>
        /// The setting of the current exercise. It is null until an exercise with a setting is
        /// picked, and while it is null, saving does nothing.
        /// </summary>
        ITrainingSetting SettingModel { get; set; } = null;

        [SerializeField]
        ValueChanger SetValue;

        [SerializeField]
        ValueChanger IntervalValue;

        [SerializeField]
        ValueChanger RepValue;

        [SerializeField]
        ToggleButtonValueGetter DetectionMethod;

        [SerializeField]
        GameObject GuideObject;

        private async void Awake()
        {
            await this.LoadViewModel();
        }

        private async System.Threading.Tasks.Task LoadViewModel()
        {
            // This is a direct cast, so a returned object of another type throws
            // InvalidCastException.
            var instanceResponse = await Messenger.InstanceRequest(new InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[ViewModelClassName], this));
            this.ViewModel = (ITrainingSelectViewModel)instanceResponse.GetRequestObject(this);
        }

        private void Start()
        {
            // ObserveEveryValueChanged polls once per frame and emits when the value differs from
            // the last one it saw, starting with the current value.
            this.ViewModel.FigureMotion
            .ObserveEveryValueChanged(x => (object)x.Value)
            .Subscribe(CalcCharacterGrowth)
            .AddTo(this);

            this.SetValue.ReactiveNowValue
            .ObserveEveryValueChanged(x => (object)x.Value)
            .Subscribe(CalcCharacterGrowth)
            .AddTo(this);

            this.RepValue.ReactiveNowValue
            .ObserveEveryValueChanged(x => (object)x.Value)
            .Subscribe(CalcCharacterGrowth)
            .AddTo(this);

            // Loads the new exercise's setting, after saving the current values to the previous
            // one (see LoadTrainingConfiguration).
            this.ViewModel.FigureMotion
            .ObserveEveryValueChanged(x => x.Value)
            .Subscribe(this.LoadTrainingConfiguration)
            .AddTo(this);

            // This subscription was made after the loading one, so on an exercise change the new
            // setting has already been loaded when this save runs.
            this.ViewModel.FigureMotion
            .ObserveEveryValueChanged(x => (object)x.Value)
            .Subscribe(this.SaveTrainingConfiguration)
            .AddTo(this);

            this.SetValue.ReactiveNowValue
            .ObserveEveryValueChanged(x => (object)x.Value)
            .Subscribe(this.SaveTrainingConfiguration)
            .AddTo(this);

            this.RepValue.ReactiveNowValue
            .ObserveEveryValueChanged(x => (object)x.Value)
            .Subscribe(this.SaveTrainingConfiguration)
            .AddTo(this);

            this.IntervalValue.ReactiveNowValue
            .ObserveEveryValueChanged(x => (object)x.Value)
            .Subscribe(this.SaveTrainingConfiguration)
            .AddTo(this);

            this.DetectionMethod.ReactiveSelectValue
            .ObserveEveryValueChanged(x => (object)x.Value)
            .Subscribe(this.SaveTrainingConfiguration)
            .AddTo(this);

            this.ViewModel.FigureMotion
            .ObserveEveryValueChanged(x => x.Value)
            .Subscribe(this.ToggleConfigActivation)
            .AddTo(this);
        }

        /// <summary>
        /// The argument is ignored, and all three values are read again. Whichever observer fires,
        /// the growth singleton therefore gets the full current state.
        /// </summary>
        void CalcCharacterGrowth(object value)
        {
            Whispered.ViewModel.TrainingCharacterGrowth.Instance.TrainingName = this.ViewModel.FigureMotion.Value;
            Whispered.ViewModel.TrainingCharacterGrowth.Instance.Set = this.SetValue.Value;
            Whispered.ViewModel.TrainingCharacterGrowth.Instance.Rep = this.RepValue.Value;
        }

        /// <summary>
        /// Before switching, the current control values are written back to the previous exercise's
        /// setting. If the new exercise has no setting, SettingModel stays null and later saves are
        /// skipped.
        /// </summary>
        void LoadTrainingConfiguration(string training)
        {
            if (this.SettingModel != null)
                this.SaveTrainingConfiguration(null);

            this.SettingModel = ModelManager.Instance.GetTrainingSetting(training);

            if (this.SettingModel == null) return;

            this.SetValue.MaxValue = this.SettingModel.MaxSet;
            this.SetValue.Value = this.SettingModel.Set;
            this.IntervalValue.Value = this.SettingModel.Interval;
            this.RepValue.MaxValue = this.SettingModel.MaxRep;
            this.RepValue.Value = this.SettingModel.Rep;

            this.DetectionMethod.SetToggleActiveStatus(this.SettingModel.ValidDetectionMethod);
            this.DetectionMethod.ChangeToggle(this.SettingModel.DetectionMethod);
        }

        public void ToggleConfigActivation(string training)
        {
            // The guide shows only while the exercise name is null or empty.
            this.GuideObject.gameObject.SetActive(string.IsNullOrEmpty(training));
        }

        private async void SaveTrainingConfiguration(object value)
        {
            // Does nothing until a setting has been loaded. LoadTrainingConfiguration also calls
            // it with null just before swapping models.
            if (this.SettingModel == null) return;

            this.SettingModel.Set = this.SetValue.Value;
            this.SettingModel.Interval = this.IntervalValue.Value;
            this.SettingModel.Rep = this.RepValue.Value;
            this.SettingModel.DetectionMethod = this.ConvertDetectionMethodToIndex(this.DetectionMethod.SelectValue);

            this.SettingModel.Save();
        }

        /// <summary>
        /// Maps a toggle label to its stored index: タッチ gives 0, 傾き gives 1 and カウント gives 2. An
        /// empty or unknown label falls back to 0.
        /// </summary>
        private int ConvertDetectionMethodToIndex(string key)
        {
            if (string.IsNullOrEmpty(key)) return 0;
            Dictionary<string, int> detectionMethodIndex = new Dictionary<string, int>()
            {
                {"タッチ", 0},
                {"傾き", 1},
                {"カウント", 2}
            };

            if (detectionMethodIndex.ContainsKey(key))
            {
                return detectionMethodIndex[key];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Opens the history window without waiting for anything else on this screen.
        /// </summary>
        public async void OnClickHistory()
        {
            await ResourceLoader.Instantiate("HistoryWindow");
        }

    }
}
