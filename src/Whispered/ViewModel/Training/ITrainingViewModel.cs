/*
 * Training screen view model: the motion, an observable completion flag, set and per-set counts,
 * detection method, time scale and lecture sprite count, with player settings loaded
 * asynchronously.
 */
using System.Threading.Tasks;
using UnityEngine;
using UniRx;
using Whispered.Model;
using Whispered.Model.Master.Setting;

namespace Whispered.ViewModel.Training
{
	/// <summary>
	/// トレーニング画面のビューモデル
	/// </summary>
	public interface ITrainingViewModel : IViewModel
	{
		string TrainingMotion { get; }
		/// <summary>
		/// TrainingView reacts when this flag turns true.
		/// </summary>
		ReactiveProperty<bool> IsCompleted { get; }
		void SetTrainingMotion(string motion);
		void SetTrainingComplete();

		int Interval { get; }
		int Set { get; }
		int CountPerSet { get; }
		int DetectionMethod { get; }

		float TimeScale { get; }
		int LectureSpriteNum { get; }

		bool IsLoadPlayerSetting { get; }
		Task LoadPlayerSetting();
	}
}
