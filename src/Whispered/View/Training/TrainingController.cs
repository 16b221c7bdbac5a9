/*
 * Sets up the training scene's figure and rep counter from the training view model obtained
 * through Messenger. Start announces the motion for the figure and shifts the figure for one
 * motion. OnEnable picks the counter object matching the chosen detection method and configures
 * its range and time scale. It then hands the view model to that object's setters and activates
 * it.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UniRx;
using Cysharp.Threading.Tasks;
using Pelraro;
using Pelraro.Counter;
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
	public class TrainingController : MonoBehaviour, IView
	{

		[SerializeField]
		private TrainingView TrainingView;

		[SerializeField,
		Tooltip("トレーニングのビューモデル")]
		private ClassCatalog.VIEWMODEL _ViewModelClassName;
		public ClassCatalog.VIEWMODEL ViewModelClassName
		{
			get { return _ViewModelClassName; }
			private set { _ViewModelClassName = value; }
		}

		[SerializeField]
		GameObject[] DetectionMethod = new GameObject[3];

		[SerializeField]
		GameObject Horkeukamui;

		private ITrainingViewModel ViewModel { get; set; } = null;

		public async void Awake()
		{
			await LoadViewModel();
			TrainingView = FindObjectOfType<TrainingView>();
		}

		public void Start()
		{
			Messenger.Publish(new FigureMotionChangeRequest("Horkeukamui", ViewModel.TrainingMotion, this));
			switch (ViewModel.TrainingMotion)
			{
				case "SideElbowBridge":
					Horkeukamui.transform.localPosition = new Vector3(-160f, 0, 0);
					break;
				default:
					break;
			}
		}

		public void OnEnable()
		{
			// DetectionMethod is used directly as an index into the three serialized slots.
			GameObject countController = DetectionMethod[ViewModel.DetectionMethod];
			// The true argument also searches inactive children, since the counter object is only
			// activated at the end of this method.
			ICounter counter = countController.GetComponentInChildren<ICounter>(true);

			counter.SetStartCount(0);
			counter.SetEndCount(ViewModel.CountPerSet);

			// Exact type comparison, so only a TimeCounter itself, not a subclass, receives the
			// time scale.
			if (counter.GetType() == typeof(TimeCounter))
			{
				((TimeCounter)counter).SetTimeScale(ViewModel.TimeScale);
			}
			foreach (ITrainingSettingSetter setter in countController.GetComponentsInChildren<ITrainingSettingSetter>(true))
			{
				setter.ViewModel = ViewModel;
			}

			countController.gameObject.SetActive(true);
		}

		private async Task LoadViewModel()
		{
			InstanceResponse res = await Messenger.InstanceRequest(
				 new InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[ViewModelClassName], this)
			 );

			ViewModel = (ITrainingViewModel)res.GetRequestObject(this);
		}
	}
}
