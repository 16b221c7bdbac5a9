/*
 * Runs the training scene's flow from start to the return to the top screen. Awake starts the
 * music and loads the view model, its player setting and the motion's TrainingHistory. It passes
 * the view model to TrainingSetManager and waits for IsCompleted to turn true. A finished run
 * shows the result window; once that window is closed, growth is applied, history is recorded and
 * the scenes switch. A run ended through the give-up window skips straight to the scene switch.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UniRx;
using Cysharp.Threading.Tasks;
using Pelraro;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Sound;
using Pelraro.Resource;
using Whispered.Model;
using Whispered.Model.Master.Setting;
using Whispered.Model.User.Training;
using Whispered.ViewModel;
using Whispered.ViewModel.Training;

namespace Whispered.View.Training
{
	[RequireComponent(typeof(TrainingSetManager))]
	public class TrainingView : MonoBehaviour, IView
	{
		[SerializeField,
		Tooltip("トレーニングのビューモデル")]
		private ClassCatalog.VIEWMODEL _ViewModelClassName;
		public ClassCatalog.VIEWMODEL ViewModelClassName
		{
			get { return _ViewModelClassName; }
			private set { _ViewModelClassName = value; }
		}
		[SerializeField,
		Tooltip("UI表示用のキャンバス")]
		private GameObject _UICanvas;
		public GameObject UICanvas
		{
			get { return _UICanvas; }
			private set { _UICanvas = value; }
		}

		private ReactiveProperty<GameObject> ReactiveWindow { get; set; } = new ReactiveProperty<GameObject>();
		private GameObject Window
		{
			get { return ReactiveWindow.Value; }
			set { ReactiveWindow.Value = value; }
		}

		[SerializeField]
		private GameObject GiveUpWindow;

		private TrainingSetManager SetManager { get; set; }
		private ITrainingViewModel ViewModel { get; set; } = null;
		private TrainingHistory TrainingHistory;
		/// <summary>
		/// Must be set before completion fires so that the completion handler takes the give-up
		/// branch.
		/// </summary>
		private bool IsGiveUp = false;
		public async void Awake()
		{
			Messenger.Publish(SoundManagementRequest.CreateBGMRequest(SoundEvent.PlayNow, "bgm_island", true));
			await LoadViewModel();

			SetManager = GetComponent<TrainingSetManager>();
			SetManager.SetTrainningData(ViewModel);

			// ObserveEveryValueChanged checks the value each frame, and the filter passes only
			// true, so the handler runs once completion is reached.
			this.ViewModel.IsCompleted.ObserveEveryValueChanged(x => x.Value)
				.Where(a => a == true )
				.Subscribe(async (_) =>
				{
					// ギブアップフラグ立っていたらトップに戻る
					if(IsGiveUp)
					{
						// Menu and Status are loaded additively and Top replaces the current
						// scene; growth and history are not recorded on this path.
						Dictionary<string, SceneOperation> sceneTransition = new Dictionary<string, SceneOperation>();
						sceneTransition.Add(Constants.SCENE_MENU, SceneOperation.Add);
						sceneTransition.Add(Constants.SCENE_STATUS, SceneOperation.Add);
						sceneTransition.Add(Constants.SCENE_TOP, SceneOperation.Move);

						SceneOperationRequest request = SceneOperationRequest.CreateSceneRequest(sceneTransition);
						Messenger.Publish(request);
						return;
					}

					Window = await ResourceLoader.Instantiate("ResultWindow");

					Messenger.Publish(SoundManagementRequest.CreateSERequest("se_getExp"));
					// Polls every frame until the result window is destroyed; Unity's equality
					// treats a destroyed object as null, and First ends the poll after the first
					// match.
					Observable.IntervalFrame(1)
						.Select(x => Window)
						.Where(w => w == null)
						.First()
						.Subscribe(__ => {
							ModelManager.Instance.UserData.Grow();
							// Stores the set count and the reps per set in this motion's history.
							TrainingHistory.AddTrainingData(ViewModel.Set, ViewModel.CountPerSet);

							Dictionary<string, SceneOperation> sceneTransition = new Dictionary<string, SceneOperation>();
							sceneTransition.Add(Constants.SCENE_MENU, SceneOperation.Add);
							sceneTransition.Add(Constants.SCENE_STATUS, SceneOperation.Add);
							sceneTransition.Add(Constants.SCENE_TOP, SceneOperation.Move);

							SceneOperationRequest request = SceneOperationRequest.CreateSceneRequest(sceneTransition);
							Messenger.Publish(request);
						}).AddTo(this);

				}).AddTo(this);

			// Runs only after the view model and history have finished loading.
			LoadingWindowManager.Instance.UnsetLoadingWindow();
		}


		private async Task LoadViewModel()
		{
			InstanceResponse res = await Messenger.InstanceRequest(
				 new InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[ViewModelClassName], this)
			 );

			ViewModel = (ITrainingViewModel)res.GetRequestObject(this);
			// The player setting is loaded before TrainingMotion is read for the history request
			// below.
			await ViewModel.LoadPlayerSetting();

			InstanceResponse modelResponse = await Messenger.InstanceRequest(
				 new InstanceRequest(ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.TrainingHistory], this, ViewModel.TrainingMotion)
			 );

			TrainingHistory = (TrainingHistory)modelResponse.GetRequestObject(this);
		}

		/// <summary>
		/// ギブアップボタンが押されたとき
		/// </summary>
		public void OnClickGiveUp()
		{
			// Pauses time while the give-up window is open; cancelling resumes it.
			TimeManager.Instance.IsPause = true;
			GiveUpWindow.gameObject.SetActive(true);
		}

		/// <summary>
		/// ギブアップウィンドウのキャンセル
		/// </summary>
		public void OnClickGiveUpCancel()
		{
			GiveUpWindow.gameObject.SetActive(false);
			TimeManager.Instance.IsPause = false;
		}

		/// <summary>
		/// ギブアップウィンドウの確定
		/// </summary>
		public void OnClickGiveUpConfirm()
		{
			IsGiveUp = true;
			// The pause lasts for the whole run, so it ends with the training.
			TimeManager.Instance.IsPause = false;
			Messenger.Publish(new TrainingEndRequest());
		}
	}
}
