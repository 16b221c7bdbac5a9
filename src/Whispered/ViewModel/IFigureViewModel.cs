/*
 * Figure data for screens that show a 3D figure: the model name, the motion, and per-axis scale
 * and position as observable properties, plus a method to change the motion.
 */
using UnityEngine;
using UniRx;
using Cysharp.Threading.Tasks;
using Pelraro.Messaging;
using Pelraro.Messaging.Request;
using Pelraro.Messaging.Response;
using Whispered.Model;
using Whispered.Model.Master.Setting;
using Whispered.ViewModel.Training;

namespace Whispered.ViewModel
{
	/// <summary>
	/// フィギュアを表示する画面のインターフェース
	/// </summary>
	public interface IFigureViewModel : IViewModel
	{
		ReactiveProperty<string> FigureModelName { get; }
		/// <summary>
		/// HistoryLineSetter reads this value to choose which training history to show.
		/// </summary>
		ReactiveProperty<string> FigureMotion { get; }
		ReactiveProperty<float> FigureXScale { get; }
		ReactiveProperty<float> FigureYScale { get; }
		ReactiveProperty<float> FigureZScale { get; }
		ReactiveProperty<float> FigurePositionX { get; }
		ReactiveProperty<float> FigurePositionY { get; }
		ReactiveProperty<float> FigurePositionZ { get; }

		void SetMotion(string motionTrigger);
	}
}
