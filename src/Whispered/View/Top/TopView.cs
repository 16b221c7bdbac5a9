/*
 * Top page view. Awake obtains a top view model through a messenger instance request, then loads
 * the 3D figure and the background image concurrently. Only after both finish does it bind view
 * model changes, start the main BGM and clear the loading overlay. The bindings rebuild the figure
 * under its parent when the model name changes and reload the background when its filename
 * changes. Tapping the figure publishes a motion change request with a random stay motion.
 */
using System;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using Pelraro.Sound;


using Whispered.ViewModel.Top;

namespace Whispered.View.Top
{
    /// <summary>
    /// トップページのビュー
    /// </summary>
    public class TopView : MonoBehaviour, IView
    {
        private ITopViewModel ViewModel { get; set; } = null;

        [SerializeField]
        private ClassCatalog.VIEWMODEL _ViewModelClassName;

        public ClassCatalog.VIEWMODEL ViewModelClassName
        {
            get { return this._ViewModelClassName; }
            private set { this._ViewModelClassName = value; }
        }

        [SerializeField]
        [Tooltip("背景イメージ画像")]
        private Image _BackgroundImage = null;

        [SerializeField]
        [Tooltip("3Dモデルを配置するゲームオブジェクトの親")]
        private GameObject _Figure = null;

        private Image BackgroundImage
        {
            get { return this._BackgroundImage; }
            set { this._BackgroundImage = value; }
        }

        private GameObject Figure
        {
            get { return this._Figure; }
            set { this._Figure = value; }
        }

        public async void Awake()
        {
            // LoadModel and LoadBG read the view model, so it must be assigned before they start.
            await LoadViewModel();
            var modelWaiter = LoadModel();
            var BGWaiter = LoadBG();
            // Awaits both, so the BGM starts and the overlay clears only once the figure and
            // background are placed.
            await UniTask.WhenAll(modelWaiter, BGWaiter);
            BindData();
            Messenger.Publish(SoundManagementRequest.CreateBGMRequest(SoundEvent.PlayNow, "bgm_main", true, 0));
            LoadingWindowManager.Instance.UnsetLoadingWindow();
        }

        public void Start()
        {
        }

        private void BindData()
        {
            // ObserveEveryValueChanged checks Value every frame and emits the current value on
            // subscribe and again on each change; AddTo(this) ends it with this component.
            this.ViewModel.FigureModelName.ObserveEveryValueChanged(m => m.Value)
                .Subscribe(async val =>
                {
                    if (Figure == null) return;
                    // Destroy is deferred to the end of the frame, so removing children while
                    // iterating the transform is allowed.
                    foreach (Transform child in Figure.transform)
                    {
                        GameObject.Destroy(child.gameObject);
                    };
                    GameObject model = await ResourceLoader.Instantiate(val, Figure.transform);
                    // Position is set in world space and scale locally; each axis of the zero
                    // vectors is overwritten from the view model.
                    Vector3 position = Vector3.zero;
                    position.x = this.ViewModel.FigurePositionX.Value;
                    position.y = this.ViewModel.FigurePositionY.Value;
                    position.z = this.ViewModel.FigurePositionZ.Value;
                    model.transform.position = position;
                    Vector3 scale = Vector3.zero;
                    scale.x = this.ViewModel.FigureXScale.Value;
                    scale.y = this.ViewModel.FigureYScale.Value;
                    scale.z = this.ViewModel.FigureZScale.Value;
                    model.transform.localScale = scale;
                    return;
                }).AddTo(this);

            this.ViewModel.BackgroundFilename.ObserveEveryValueChanged(x => x.Value)
                .Subscribe(async value => {
                    // Each changed filename replaces the background sprite once its load
                    // completes.
                    this.BackgroundImage.sprite = await ResourceLoader.Load<Sprite>(value);
                }).AddTo(this);
        }
        private async Task LoadViewModel()
        {
            InstanceResponse res = await Messenger.InstanceRequest(
                new InstanceRequest(
                    ClassCatalog.VIEWMODEL_CATALOG[this.ViewModelClassName],
                    this
                )
            );
            this.ViewModel = (ITopViewModel)res.GetRequestObject(this);
        }

        private async UniTask<Sprite> LoadBG()
        {
            // Skips the load when no filename is set; the sprite is assigned here and null is
            // always returned.
            if (!string.IsNullOrEmpty(this.ViewModel.BackgroundFilename.Value))
            {
                this.BackgroundImage.sprite = await ResourceLoader.Load<Sprite>(this.ViewModel.BackgroundFilename.Value);
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no parent or no model name.
        /// </summary>
        private async UniTask<GameObject> LoadModel()
        {
            if (Figure == null) return null;
            // Existing children are cleared before loading, so a previous figure is not kept
            // alongside the new one.
            foreach (Transform child in Figure.transform)
            {
                GameObject.Destroy(child.gameObject);
            };
            if (!string.IsNullOrEmpty(this.ViewModel.FigureModelName.Value))
            {
                GameObject model = await ResourceLoader.Instantiate(this.ViewModel.FigureModelName.Value, Figure.transform);
                Vector3 position = Vector3.zero;
                position.x = this.ViewModel.FigurePositionX.Value;
                position.y = this.ViewModel.FigurePositionY.Value;
                position.z = this.ViewModel.FigurePositionZ.Value;
                model.transform.position = position;
                Vector3 scale = Vector3.zero;
                scale.x = this.ViewModel.FigureXScale.Value;
                scale.y = this.ViewModel.FigureYScale.Value;
                scale.z = this.ViewModel.FigureZScale.Value;
                model.transform.localScale = scale;
                return model;
            }
            return null;
        }

        public void OnClickFigure()
        {
            // The float range includes 3, so truncation gives 1 or 2 almost always and 3 only for
            // an exact 3.0; for example, 2.7 becomes Stay2.
            int random = (int)UnityEngine.Random.Range(1f, 3f);
            Messenger.Publish(new FigureMotionChangeRequest(
                "Horkeukamui",
                "Stay" + random,
                this
                ));
        } 
    }
}
