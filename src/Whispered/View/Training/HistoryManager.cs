/*
 * Builds the training history list. Start fetches the selection view model through the messenger
 * and stops if no motion is selected. Otherwise it requests the history model for that motion and
 * creates one HistoryLine prefab instance per history entry under this transform.
 */
using Pelraro.Messaging;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using System;
using System.Threading.Tasks;
using UnityEngine;
using Whispered.Model.User.Training;
using Whispered.ViewModel.Training;

namespace Whispered.View.Training
{
    public class HistoryManager : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("トレーニング選択画面のビューモデル")]
        private ClassCatalog.VIEWMODEL _ViewModelClassName;
        public ClassCatalog.VIEWMODEL ViewModelClassName
        {
            get => _ViewModelClassName;
            private set => _ViewModelClassName = value;
        }
        ITrainingSelectViewModel ViewModel;

        TrainingHistory History;

        public async void Start()
        {
            await LoadViewModel();
            if (string.IsNullOrEmpty(ViewModel.FigureMotion.Value)) return;
            await LoadHistory(ViewModel.FigureMotion.Value);

            GameObject historyLine = await ResourceLoader.Load<GameObject>("HistoryLine");

            // Each line is parented without keeping its world position and is given its place in
            // History.Datas; three entries give lines with LineIndex 0, 1 and 2.
            for (int i = 0; i < History.Datas.Count; i++)
            {
                GameObject line = Instantiate(historyLine,transform,false);
                HistoryLineSetter setter = line.GetComponent<HistoryLineSetter>();
                setter.LineIndex = i;
            }
            // An empty history still gets one line with index 0, so the list is never blank.
            if(History.Datas.Count == 0)
            {
                GameObject line = Instantiate(historyLine,transform,false);
                HistoryLineSetter setter = line.GetComponent<HistoryLineSetter>();
                setter.LineIndex = 0;
            }
        }

        private async Task LoadViewModel()
        {
            InstanceResponse response = await Messenger.InstanceRequest(new Pelraro.Messaging.Request.InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[this.ViewModelClassName], this));
            this.ViewModel = (ITrainingSelectViewModel)response.GetRequestObject(this);
        }

        /// <summary>
        /// The motion name is sent as an extra request argument, alongside the catalog entry and
        /// this requester.
        /// </summary>
        private async Task LoadHistory(string motion)
        {
            InstanceResponse response = await Messenger.InstanceRequest(new Pelraro.Messaging.Request.InstanceRequest(ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.TrainingHistory], this, motion));
            History = (TrainingHistory)response.GetRequestObject(this);
        }
    }
}
