/*
 * Runs a training session of several sets. Start waits for a view model from SetTrainningData
 * whose player setting is loaded, copies its settings, loads the counter prefabs, subscribes to
 * completion messages and starts DoTraining. The coroutine shows a prestart window and then
 * alternates training and interval counters set by set. At the end it publishes
 * TrainingEndRequest, and an earlier TrainingEndRequest stops it.
 */
using Pelraro.Counter;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UniRx;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Whispered.Model;
using Whispered.Model.User.Training;
using Whispered.View.Training;
using Whispered.ViewModel.Training;
using static ClassCatalog.VIEWMODEL;

namespace Whispered.View.Training
{
    public class TrainingSetManager : MonoBehaviour
    {
        private GameObject UICanvas { get; set; } = null;
        [SerializeField]
        private Button GiveUpButton;
        private ITrainingViewModel ViewModel { get; set; } = null;
        private string Training { get;set; }
        private int Interval { get;set; }
        private int Set { get;set; }
        private int CountPerSet { get;set; }

        private GameObject TrainingCounter { get;set; }
        private GameObject IntervalCounter { get;set; }
        private GameObject PrestartWindow { get; set; }
        private bool IsCompleteTraining { get;set; } = false;
        private bool IsCompleteInterval { get;set; } = false;

        /// <summary>
        /// Holds the running DoTraining coroutine so that a TrainingEndRequest can stop it; it is
        /// null when nothing is running.
        /// </summary>
        private Coroutine TrainingCoroutine = null;

        public void SetTrainningData(ITrainingViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }

        private async void OnEnable()
        {
            TrainingView view = GetComponent<TrainingView>();
            UICanvas = view.UICanvas;
        }

        async void Start()
        {
            await UniTask.WaitUntil(() => ViewModel != null);
            await UniTask.WaitUntil(() => ViewModel.IsLoadPlayerSetting);
            await Initialize();

            // The two completion messages only raise flags; DoTraining polls them each frame to
            // learn when a set or an interval is over.
            Messenger.Subscribe<CountCompleteRequest>(x => this.IsCompleteTraining = true, this).AddTo(this);
            Messenger.Subscribe<IntervalCompleteRequest>(x=>this.IsCompleteInterval = true, this).AddTo(this);
            // Stops the session early; the null check and reset keep a second end message from
            // stopping anything twice.
            Messenger.Subscribe<TrainingEndRequest>(x =>
            {
                if(TrainingCoroutine != null)
                {
                    StopCoroutine(TrainingCoroutine);
                    TrainingCoroutine = null;
                }
            }).AddTo(this);
            TrainingCoroutine = StartCoroutine(DoTraining());
        }

        private IEnumerator WaitForSettingViewModel()
        {
            while (ViewModel == null)
            {
                yield return null;
            }
            while (!ViewModel.IsLoadPlayerSetting)
            {
                yield return null;
            }
        }

        private async Task Initialize()
        {
            Debug.Log("InitializeStart");
            this.Training = ViewModel.TrainingMotion;
            Interval = ViewModel.Interval;
            Set = ViewModel.Set;
            CountPerSet = ViewModel.CountPerSet;
            TrainingCoroutine = null;
            // Prefabs are loaded only when a motion is set; with an empty motion they stay null.
            if (!string.IsNullOrEmpty(Training))
            {
                TrainingCounter = await ResourceLoader.Load<GameObject>(Constants.TRAINING_PREFAB);
                IntervalCounter = await ResourceLoader.Load<GameObject>(Constants.INTERVAL_COUNT_PREFAB);
                PrestartWindow= await ResourceLoader.Load<GameObject>(Constants.PRESTART_PREFAB);
            }
        }

        private IEnumerator DoTraining()
        {
            GameObject prestart=Instantiate(PrestartWindow);
            // A destroyed Unity object compares equal to null, so this waits until the prestart
            // window has been destroyed.
            while(prestart!=null)
            {
                yield return null;
            }

            GiveUpButton.gameObject.SetActive(true);
            for (int nowSet = 1; nowSet <= Set; nowSet++)
            {
                // The flags are cleared for each set, so a completion from the previous set or
                // interval cannot end the next one at once.
                IsCompleteTraining = false;
                IsCompleteInterval = false;
                GameObject trainingCounter = Instantiate(TrainingCounter);
                // Switching the fresh counter off and on again runs its components' OnDisable and
                // OnEnable a second time.
                trainingCounter.SetActive(false);
                trainingCounter.SetActive(true);
                while (IsCompleteTraining == false)
                {
                    yield return null;
                }

                Destroy(trainingCounter);
                // Intervals come only between sets: with Set 3 the order is training, interval,
                // training, interval, training, and the last set breaks out without an interval.
                // With Set 0 or less, the loop is skipped and the end message follows the prestart
                // window directly.
                if (nowSet != Set)
                {
                    GameObject intervalCounter = Instantiate(IntervalCounter);
                    // Kept inactive until the timer range Interval..0 is set, so it starts with
                    // the correct values.
                    intervalCounter.SetActive(false);
                    ICounter counter = intervalCounter.GetComponentInChildren<ICounter>(true);
                    counter.SetStartCount(Interval);
                    counter.SetEndCount(0);
                    intervalCounter.SetActive(true);
                    while(IsCompleteInterval == false)
                    {
                        yield return null;
                    }
                    Destroy(intervalCounter);
                }
                else
                {
                    break;
                }
            }
            TrainingCoroutine = null;
            Messenger.Publish(new TrainingEndRequest());
        }
    }
}
