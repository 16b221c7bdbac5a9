/*
 * Figure view model for the top screen, adding an observable background file name.
 */
using UnityEngine;
using UniRx;
using Whispered.Model;
using Whispered.Model.Master.Setting;

namespace Whispered.ViewModel.Top
{
	/// <summary>
	/// トップ画面のビューモデル
	/// </summary>
	public interface ITopViewModel : IFigureViewModel
	{
		ReactiveProperty<string> BackgroundFilename { get; }
	}
}
