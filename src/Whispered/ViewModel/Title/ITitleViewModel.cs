/*
 * Title screen view model exposing the background and logo file names and whether user data
 * exists.
 */
using UnityEngine;

namespace Whispered.ViewModel.Title
{
	/// <summary>
	/// タイトル画面のビューモデル
	/// </summary>
	public interface ITitleViewModel : IViewModel
	{
		string BackgroundFilename { get; }
		string LogoFilename { get; }
		bool IsExistUserData { get; }
	}
}
