/*
 * Fills one row of the training history list for the motion currently shown on the training select
 * screen. Start waits until the owner assigns LineIndex. It then obtains the select view model and
 * the TrainingHistory for its FigureMotion through Messenger instance requests, loads an
 * alternating background sprite, and writes the date and the reps-by-sets text of the matching
 * record. When no motion is set, the row is left untouched.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Cysharp.Threading.Tasks;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Pelraro.Resource;
using Whispered.Model;
using Whispered.Model.User.Training;
using Whispered.ViewModel;
using Whispered.ViewModel.Training;

namespace Whispered.View.Training
{
	public class HistoryLineSetter : MonoBehaviour
	{

		[SerializeField,
		Tooltip("トレーニング選択画面のビューモデル")]
		private ClassCatalog.VIEWMODEL _ViewModelClassName;
		public ClassCatalog.VIEWMODEL ViewModelClassName
		{
			get { return _ViewModelClassName; }
			private set { _ViewModelClassName = value; }
		}

		[SerializeField]
		private TextMeshProUGUI Data;
		[SerializeField]
		private TextMeshProUGUI Set;
		[SerializeField]
		private TextMeshProUGUI Empty;
		[SerializeField]
		private Image Background;


		/// <summary>
		/// Even rows use the first sprite and odd rows the second; for example, LineIndex 3 gives 3
		/// % 2 = 1, so the second name is used.
		/// </summary>
		private static string[] BG_FILENAMES = new string[] { 
			"ui_green",
			"ui_button_white_r"
		};

		/// <summary>
		/// -1 means not yet assigned; Start waits on it, and DrawHistory does nothing until the
		/// owner sets a real index.
		/// </summary>
		public int LineIndex { get; set; } = -1;

		private ITrainingSelectViewModel ViewModel;
		private TrainingHistory History;

		
		public async void Start()
		{
			await UniTask.WaitUntil(() => LineIndex != -1);

			await LoadViewModel();

			if (string.IsNullOrEmpty(ViewModel.FigureMotion.Value))
				return;

			await LoadHistory(ViewModel.FigureMotion.Value);

			await SetBackground();

			DrawHistory();
		}

		private async Task LoadViewModel()
		{
			InstanceResponse res = await Messenger.InstanceRequest(
				 new InstanceRequest(ClassCatalog.VIEWMODEL_CATALOG[ViewModelClassName], this)
			 );

			ViewModel = (ITrainingSelectViewModel)res.GetRequestObject(this);
		}

		private async Task LoadHistory(string motion)
		{
			InstanceResponse res = await Messenger.InstanceRequest(
				 new InstanceRequest(ClassCatalog.MODEL_CATALOG[ClassCatalog.MODEL.TrainingHistory], this, motion)
			 );

			History = (TrainingHistory)res.GetRequestObject(this);
		}

		private async Task SetBackground()
		{
			Background.sprite = await ResourceLoader.Load<Sprite>(BG_FILENAMES[LineIndex % 2]);
		}

		private void SetDate(long unixtime)
		{
			DateTime date = Pelraro.TimeConverter.FromUnixTime(unixtime);
			// Formatted with the en-US culture so the month, day and weekday abbreviation stay in
			// English whatever the device culture is.
			Data.text = date.ToString("MM/dd (ddd.)", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
		}

		private void SetTraining(int set, int rep)
		{
			// Rep comes first: rep 10 and set 3 give "10 x 3 set".
			Set.text = string.Format("{0} x {1} set", rep, set);
		}

		private void DrawHistory()
		{
			if (History == null || LineIndex == -1)
				return;

			if(History.Datas.Count == 0)
			{
				// With no records, only row 0 shows the empty message; every other row keeps its
				// current state.
				if (LineIndex != 0)
					return;

				Empty.gameObject.SetActive(true);
				Data.gameObject.SetActive(false);
				Set.gameObject.SetActive(false);
			}
			else
			{
				Empty.gameObject.SetActive(false);
				Data.gameObject.SetActive(true);
				Set.gameObject.SetActive(true);

				// Relies on LineIndex being a valid index into History.Datas.
				TrainingHistory.TrainingData rowData = History.Datas[LineIndex];

				SetDate(rowData.Date);
				SetTraining(rowData.Set, rowData.Rep);
			}
		}
	}
}
