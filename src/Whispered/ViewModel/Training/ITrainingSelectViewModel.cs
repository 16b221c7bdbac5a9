/*
 * Figure view model for training select, adding an observable background file name;
 * HistoryLineSetter uses its FigureMotion.
 */
using UnityEngine;
using UniRx;
using Whispered.Model;
using Whispered.Model.Master.Setting;

namespace Whispered.ViewModel.Training
{
	/// <summary>
	/// トレーニング選択画面のビューモデル
	/// </summary>
	public interface ITrainingSelectViewModel : IFigureViewModel
	{
		ReactiveProperty<string> BackgroundFilename { get; }
	}
}
