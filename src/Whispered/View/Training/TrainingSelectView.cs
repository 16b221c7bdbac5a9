/*
 * Drives the training select screen. Awake requests the selection and training view models through
 * the messenger and resets both. It then places the 3D figure under Figure, binds view model
 * changes to the figure and the decide button, resets the training growth and hides the loading
 * window. Choosing a motion enables the decide button; deciding hands the motion to the training
 * view model and moves to the training scene.
 */
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using System;
using UniRx;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Whispered.ViewModel;
using Whispered.ViewModel.Training;

namespace Whispered.View.Training
{
    public class TrainingSelectView : MonoBehaviour, IView
    {
        [SerializeField]
        [Tooltip("トレーニング選択画面のビューモデル")]
        private ClassCatalog.VIEWMODEL _ViewModelClassName;

        [SerializeField]
        [Tooltip("トレーニング用のビューモデル")]
        private ClassCatalog.VIEWMODEL _TrainingViewModelClass;

        /// <summary>
        /// Children of this parent are cleared before each new figure is instantiated under it.
        /// </summary>
        [SerializeField]
        [Tooltip("3Dモデルを配置するゲームオブジェクトの親")]
        private GameObject _Figure = null;

        [SerializeField]
        [Tooltip("決定ボタンのコンポーネント")]
        private Button _DecideButtton;

        public ClassCatalog.VIEWMODEL ViewModelClassName
        {
            get => _ViewModelClassName;
            private set => _ViewModelClassName = value;
        }
        private ITrainingSelectViewModel ViewModel { get; set; } = null;

        public ClassCatalog.VIEWMODEL TrainingViewModelClass
        {
            get=>_TrainingViewModelClass;
            private set=>_TrainingViewModelClass = value;
        }
        private ITrainingViewModel TrainingViewModel { get; set; } = null;

        private Button DecideButton
        {
            get => _DecideButtton;
            set => _DecideButtton = value;
        }
        private GameObject Figure
        {
            get => _Figure;
            set => _Figure = value;
        }

        public async void Awake()
        {
            this.LoadViewModel();
            var modelWaiter = this.LoadModel();
            await UniTask.WhenAll(modelWaiter);
            this.BindData();
            // Clears the growth held by the shared TrainingCharacterGrowth instance each time this
            // screen wakes.
            TrainingCharacterGrowth.Instance.Reset();
            LoadingWindowManager.Instance.UnsetLoadingWindow();
        }

        /// <summary>
        /// Requests both view models in turn, with this view as the requester, and resets each one
        /// right after it arrives.
        /// </summary>
        private async void LoadViewModel()
        {
            InstanceResponse response = await Messenger.InstanceRequest(new Pelraro.Messaging.Request.InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[this.ViewModelClassName], this));
            this.ViewModel = (ITrainingSelectViewModel)response.GetRequestObject(this);
            this.ViewModel.Reset();

            response = await Messenger.InstanceRequest(new Pelraro.Messaging.Request.InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[this.TrainingViewModelClass], this));
            this.TrainingViewModel = (ITrainingViewModel)response.GetRequestObject(this);
            TrainingViewModel.Reset();
        }

        private void BindData()
        {
            // Whenever the figure model name changes, the old figure is removed and the named
            // resource is instantiated under Figure, with position and scale taken from the view
            // model.
            ViewModel.FigureModelName.ObserveEveryValueChanged(x=>x.Value)
                .Subscribe(async val =>
            {        
                // Destroy takes effect at the end of the frame, so destroying children while
                // iterating the transform does not skip any.
                foreach (Transform child in Figure.transform)
                {
                    Destroy(child.gameObject);
                }
                GameObject model = await ResourceLoader.Instantiate(val,Figure.transform);
                Vector3 position = Vector3.zero;
                position.x=ViewModel.FigurePositionX.Value;
                position.y=ViewModel.FigurePositionY.Value;
                position.z=ViewModel.FigurePositionZ.Value;
                // The position is set in world space rather than relative to Figure, while the
                // scale is local.
                model.transform.position = position;
                // The scale starts at zero, so every axis must be taken from the view model; an
                // axis left unset would collapse the model.
                Vector3 scale = Vector3.zero;
                scale.x=ViewModel.FigureXScale.Value;
                scale.y=ViewModel.FigureYScale.Value;
                scale.z=ViewModel.FigureZScale.Value;
                model.transform.localScale = scale; 
            }).AddTo(this);

            ViewModel.FigureMotion.ObserveEveryValueChanged(x=>x.Value)
                .Subscribe(val =>
            {
                // An empty or null motion means nothing is chosen yet, so the decide button stays
                // disabled.
                if(string.IsNullOrEmpty(val))
                {
                    this.DecideButton.interactable= false;
                }
                else
                {
                    this.DecideButton.interactable= true;
                }
                
             }).AddTo(this);
        }

        /// <summary>
        /// Places the figure already named in the view model; with no name, it returns an empty new
        /// GameObject instead of a model.
        /// </summary>
        private async UniTask<GameObject> LoadModel()
        {
            foreach (Transform child in Figure.transform)
            {
                Destroy(child.gameObject);
            }
            if (!string.IsNullOrEmpty(ViewModel.FigureModelName.Value))
            {
                GameObject model = await ResourceLoader.Instantiate(ViewModel.FigureModelName.Value, Figure.transform);
                Vector3 position = Vector3.zero;
                position.x = ViewModel.FigurePositionX.Value;
                position.y = ViewModel.FigurePositionY.Value;
                position.z = ViewModel.FigurePositionZ.Value;
                model.transform.position = position;
                Vector3 scale = Vector3.zero;
                scale.x = ViewModel.FigureXScale.Value;
                scale.y = ViewModel.FigureYScale.Value;
                scale.z = ViewModel.FigureZScale.Value;
                model.transform.localScale = scale;
                return model;
            }
            
            return new GameObject();
        }

        public void OnClickDecide()
        {
            // Hands the chosen motion to the training view model, then asks the messenger to move
            // to the training scene with a single Move operation.
            this.TrainingViewModel.SetTrainingMotion(ViewModel.FigureMotion.Value);

            var sceneDictionary = new System.Collections.Generic.Dictionary<string, Pelraro.Messaging.Request.SceneOperation>();
            sceneDictionary.Add(Constants.SCENE_TRAINING, Pelraro.Messaging.Request.SceneOperation.Move);

            Pelraro.Messaging.Request.SceneOperationRequest request = Pelraro.Messaging.Request.SceneOperationRequest.CreateSceneRequest(sceneDictionary);
            Messenger.Publish(request);
        }
    }
}
