/*
 * Read-only title screen data: the background and logo file names and whether saved user data
 * exists.
 */
using UnityEngine;

namespace Whispered.Model
{
	/// <summary>
	/// タイトルのモデルのインターフェース
	/// </summary>
	public interface ITitleModel : IModel
	{
		string BackgroundFilename { get; }
		string LogoFilename { get; }
		bool IsExistUserData { get; }
	}
}
