/*
 * Title screen. Awake shows the application version and obtains a title view model through a
 * messenger instance request. OnEnable starts the title BGM, loads the background and logo sprites
 * named by that view model in parallel, assigns them and clears the loading overlay. A tap on the
 * screen publishes one scene request chosen by whether user data exists: character making for a
 * first play, otherwise the top scene with menu and status added.
 */
using System.Collections;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using Pelraro.Sound;
using Whispered.Model;
using Whispered.ViewModel.Title;

namespace Whispered.View.Title
{
    public class TitleView : MonoBehaviour, IView
    {
        private ITitleViewModel ViewModel { get; set; } = null;
        [SerializeField]
        private ClassCatalog.VIEWMODEL _ViewModelClassName;

        public ClassCatalog.VIEWMODEL ViewModelClassName
        {
            get { return this._ViewModelClassName; }
            private set { this._ViewModelClassName = value; }
        }

        [SerializeField]
        private Image _BackgroundImage = null;

        [SerializeField]
        private Image _LogoImage = null;

        [SerializeField]
        private TextMeshProUGUI _VersionText = null;

        private Image BackgroundImage
        {
            get { return this._BackgroundImage; }
            set { this._BackgroundImage = value; }
        }

        private Image LogoImage
        {
            get { return this._LogoImage; }
            set { this._LogoImage = value; }
        }

        private TextMeshProUGUI VersionText
        {
            get { return this._VersionText; }
            set { this._VersionText = value; }
        }

        private string BackgroundFilename
        {
            // Returns an empty name while the view model is not yet assigned, so the filename can
            // be read before LoadViewModel completes without a null reference.
            get { return this.ViewModel == null ? "" : this.ViewModel.BackgroundFilename; }
        }
        private string LogoFilename
        {
            get { return this.ViewModel == null ? "" : this.ViewModel.LogoFilename; }
        }

        public async void Awake()
        {
            Debug.Log("Title Awake Start.");
            // Set before the await, so the version shows even while the view model is loading.
            VersionText.text = string.Format("Ver. {0}", Application.version);
            await this.LoadViewModel();
            Debug.Log("Title Awake End.");
        }

        private async Cysharp.Threading.Tasks.UniTask LoadViewModel()
        {
            Debug.Log("Model Loading.");
            InstanceResponse res = await Messenger.InstanceRequest(
                new InstanceRequest(
                    ClassCatalog.VIEWMODEL_CATALOG[this.ViewModelClassName],
                    this
                    )
                );
            // The response object is cast to the title interface, so the catalog entry chosen in
            // the inspector must produce a type that implements it.
            this.ViewModel = (ITitleViewModel)res.GetRequestObject(this);
            Debug.Log("Model Load end.");
        }

        public async void OnEnable()
        {
            Debug.Log("OnEnable start.");
            Messenger.Publish(
                SoundManagementRequest.CreateBGMRequest(
                    SoundEvent.PlayNow,
                    "bgm_mountain",
                    true,
                    0
                    )
                );
            // Both loads start before either is awaited, so the two sprites load concurrently.
            var back = ResourceLoader.Load<Sprite>(this.BackgroundFilename);
            var logo = ResourceLoader.Load<Sprite>(this.LogoFilename);
            Debug.Log("Resource wait start.");
            await Task.WhenAll(new Task<Sprite>[] { back, logo });
            Debug.Log("Resource wait end.");
            // Result is read only after WhenAll, when both tasks have completed and reading it no
            // longer blocks.
            this.BackgroundImage.sprite = back.Result;
            this.LogoImage.sprite = logo.Result;
            // The overlay is cleared only after both sprites are on screen.
            LoadingWindowManager.Instance.UnsetLoadingWindow();
            Debug.Log("OnEnable end.");
        }

        public void OnCkilcScreen()
        {
            var scs = new System.Collections.Generic.Dictionary<string, SceneOperation>();
            // Requires the view model to be loaded; the choice uses its IsExistUserData flag.
            if (!this.ViewModel.IsExistUserData)
            {
                // 初期プレイはキャラメイクに行く
                scs.Add(Constants.SCENE_CHARACTER_MAKE, SceneOperation.Move);
            }
            else
            {
                //プレイデータがあれば、トプビューとメニュービュー、ステータスを開く
                scs.Add(Constants.SCENE_TOP, SceneOperation.Move);
                scs.Add(Constants.SCENE_MENU, SceneOperation.Add);
                scs.Add(Constants.SCENE_STATUS, SceneOperation.Add);
            }
            var sor = SceneOperationRequest.CreateSceneRequest(scs);
            Messenger.Publish<SceneOperationRequest>(sor);
        }
        private IEnumerator WaitLoadViewModel()
        {
            // Yields one frame when the view model is still null, otherwise ends at once.
            if (this.ViewModel == null) { yield return null; };
        }
    }
}
